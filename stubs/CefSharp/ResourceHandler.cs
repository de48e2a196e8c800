// Stand-in for the embedded-browser library: the resource handler and plain request, body and callback objects (no WPF/WinForms).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace CefSharp
{
    /// <summary>
    /// Serves a request from a stream with a MIME type. Derived handlers set <see cref="Stream"/>
    /// and <see cref="MimeType"/> in <see cref="ProcessRequestAsync"/>.
    /// </summary>
    public class ResourceHandler : IResourceHandler
    {
        /// <summary>Creates a handler serving <paramref name="stream"/> as <paramref name="mimeType"/>.</summary>
        public ResourceHandler(string mimeType = "text/html", Stream stream = null, bool autoDisposeStream = false, Encoding charset = null)
        {
            MimeType = mimeType;
            Stream = stream;
            AutoDisposeStream = autoDisposeStream;
        }

        /// <summary>The MIME type of the response.</summary>
        public string MimeType { get; set; }

        /// <summary>The response body; null when there is nothing to serve.</summary>
        public Stream Stream { get; set; }

        /// <summary>Whether <see cref="Dispose"/> disposes <see cref="Stream"/>.</summary>
        public bool AutoDisposeStream { get; set; }

        /// <summary>
        /// Begins handling <paramref name="request"/>. The stream given at construction is ready,
        /// so the base answers <see cref="CefReturnValue.Continue"/> without using the callback.
        /// </summary>
        public virtual CefReturnValue ProcessRequestAsync(IRequest request, ICallback callback)
        {
            return CefReturnValue.Continue;
        }

        /// <summary>Disposes <see cref="Stream"/> if <see cref="AutoDisposeStream"/> is set.</summary>
        public virtual void Dispose()
        {
            if (AutoDisposeStream && Stream != null)
            {
                Stream.Dispose();
                Stream = null;
            }
        }
    }

    /// <summary>A plain request.</summary>
    public class Request : IRequest
    {
        private NameValueCollection headers = new NameValueCollection();

        /// <summary>The URL.</summary>
        public string Url { get; set; }

        /// <summary>The method; GET unless set.</summary>
        public string Method { get; set; } = "GET";

        /// <summary>The headers (never null; setting null empties them).</summary>
        public NameValueCollection Headers
        {
            get { return headers; }
            set { headers = value ?? new NameValueCollection(); }
        }

        /// <summary>The body; null until <see cref="InitializePostData"/> or set.</summary>
        public IPostData PostData { get; set; }

        /// <summary>Gives the request an empty body if it has none.</summary>
        public void InitializePostData()
        {
            if (PostData == null)
            {
                PostData = new PostData();
            }
        }
    }

    /// <summary>A plain request body.</summary>
    public class PostData : IPostData
    {
        private readonly List<IPostDataElement> elements = new List<IPostDataElement>();

        /// <summary>The parts, in order (read-only).</summary>
        public IList<IPostDataElement> Elements
        {
            get { return elements.AsReadOnly(); }
        }

        /// <summary>Makes a new, empty part (not yet added).</summary>
        public IPostDataElement CreatePostDataElement()
        {
            return new PostDataElement();
        }

        /// <summary>Adds a part; false if it is null or already added.</summary>
        public bool AddElement(IPostDataElement element)
        {
            if (element == null || elements.Contains(element))
            {
                return false;
            }

            elements.Add(element);
            return true;
        }
    }

    /// <summary>A plain part of a request body.</summary>
    public class PostDataElement : IPostDataElement
    {
        /// <summary>The bytes of the part.</summary>
        public byte[] Bytes { get; set; }
    }

    /// <summary>A callback that records whether the request may go on.</summary>
    public class Callback : ICallback
    {
        /// <summary>Whether <see cref="Continue"/> was called.</summary>
        public bool IsContinued { get; private set; }

        /// <summary>Records that the request may go on.</summary>
        public void Continue()
        {
            IsContinued = true;
        }

        /// <summary>Records that the request was cancelled.</summary>
        public void Cancel()
        {
            IsContinued = false;
        }
    }
}

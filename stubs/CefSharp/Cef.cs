// Stand-in for the embedded-browser library: engine state (initialized flag, schemes, disposables) and the MIME table.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CefSharp
{
    /// <summary>
    /// The engine of the process. No browser process is started; what is kept is what the engine
    /// keeps: whether it is initialized, the schemes registered at initialization, and the objects
    /// to dispose at shutdown. <see cref="Initialize"/> succeeds once; a second call while
    /// initialized returns false and changes nothing. After <see cref="Shutdown"/> it may be
    /// initialized again (the stand-in holds no native state that would forbid it).
    /// </summary>
    public static class Cef
    {
        private static readonly object sync = new object();
        private static readonly List<IDisposable> disposables = new List<IDisposable>();
        private static readonly Dictionary<string, ISchemeHandlerFactory> schemes =
            new Dictionary<string, ISchemeHandlerFactory>(StringComparer.OrdinalIgnoreCase);
        private static readonly ICookieManager cookieManager = new CookieManager();
        private static bool initialized;

        private static readonly Dictionary<string, string> mimeTypes =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "html", "text/html" },
                { "htm", "text/html" },
                { "js", "text/javascript" },
                { "css", "text/css" },
                { "png", "image/png" },
                { "jpg", "image/jpeg" },
                { "jpeg", "image/jpeg" },
                { "gif", "image/gif" },
                { "svg", "image/svg+xml" },
                { "ico", "image/x-icon" },
                { "woff", "application/font-woff" },
                { "woff2", "font/woff2" },
                { "json", "application/json" },
                { "txt", "text/plain" },
                { "xml", "text/xml" },
                { "appcache", "text/cache-manifest" },
                { "manifest", "text/cache-manifest" },
            };

        /// <summary>The type given for an extension the table does not know.</summary>
        public const string DefaultMimeType = "application/octet-stream";

        /// <summary>Whether <see cref="Initialize"/> has succeeded and <see cref="Shutdown"/> not yet run.</summary>
        public static bool IsInitialized
        {
            get
            {
                lock (sync)
                {
                    return initialized;
                }
            }
        }

        /// <summary>
        /// Starts the engine with the schemes registered in <paramref name="settings"/>. Returns
        /// false, changing nothing, if the engine is already initialized.
        /// </summary>
        public static bool Initialize(CefSettings settings)
        {
            lock (sync)
            {
                if (initialized)
                {
                    return false;
                }

                schemes.Clear();
                foreach (var scheme in settings.CefCustomSchemes)
                {
                    schemes[scheme.SchemeName] = scheme.SchemeHandlerFactory;
                }

                initialized = true;
                return true;
            }
        }

        /// <summary>
        /// Stops the engine: disposes every object given to <see cref="AddDisposable"/> (last added
        /// first), forgets the schemes and clears the initialized flag. Does nothing if the engine
        /// is not initialized.
        /// </summary>
        public static void Shutdown()
        {
            List<IDisposable> toDispose;
            lock (sync)
            {
                if (!initialized)
                {
                    return;
                }

                toDispose = new List<IDisposable>(disposables);
                disposables.Clear();
                schemes.Clear();
                initialized = false;
            }

            toDispose.Reverse();
            toDispose.ForEach(item => item.Dispose());
        }

        /// <summary>Has <paramref name="item"/> disposed at <see cref="Shutdown"/>.</summary>
        public static void AddDisposable(IDisposable item)
        {
            lock (sync)
            {
                disposables.Add(item);
            }
        }

        /// <summary>Forgets <paramref name="item"/> (it was disposed on its own).</summary>
        internal static void RemoveDisposable(IDisposable item)
        {
            lock (sync)
            {
                disposables.Remove(item);
            }
        }

        /// <summary>
        /// The factory registered for <paramref name="schemeName"/> in the settings given to
        /// <see cref="Initialize"/>; null if none or if the engine is not initialized.
        /// </summary>
        public static ISchemeHandlerFactory GetSchemeHandlerFactory(string schemeName)
        {
            lock (sync)
            {
                ISchemeHandlerFactory factory;
                return initialized && schemes.TryGetValue(schemeName, out factory) ? factory : null;
            }
        }

        /// <summary>
        /// The MIME type of a file extension, given with its dot (".html", as
        /// <c>Path.GetExtension</c> returns it) or without; case does not matter. Unknown or empty
        /// extensions give <see cref="DefaultMimeType"/>.
        /// </summary>
        public static string GetMimeType(string extension)
        {
            if (string.IsNullOrEmpty(extension))
            {
                return DefaultMimeType;
            }

            string type;
            return mimeTypes.TryGetValue(extension.TrimStart('.'), out type) ? type : DefaultMimeType;
        }

        /// <summary>The engine's cookie store.</summary>
        public static ICookieManager GetGlobalCookieManager()
        {
            return cookieManager;
        }

        /// <summary>
        /// The cookie store. Cookies are set only by pages, and no page loads here, so the store is
        /// always empty: deleting succeeds while the engine is initialized and fails otherwise.
        /// </summary>
        private sealed class CookieManager : ICookieManager
        {
            public bool DeleteCookies(string url = null, string name = null)
            {
                return IsInitialized;
            }
        }
    }

    /// <summary>The settings the engine is initialized with.</summary>
    public class CefSettings
    {
        private readonly List<CefCustomScheme> customSchemes = new List<CefCustomScheme>();

        /// <summary>The schemes registered so far, in order.</summary>
        public ReadOnlyCollection<CefCustomScheme> CefCustomSchemes
        {
            get { return customSchemes.AsReadOnly(); }
        }

        /// <summary>Registers a scheme and the factory that serves it.</summary>
        public void RegisterScheme(CefCustomScheme scheme)
        {
            customSchemes.Add(scheme);
        }
    }

    /// <summary>A URL scheme served by a handler factory.</summary>
    public class CefCustomScheme
    {
        /// <summary>The scheme name, without "://".</summary>
        public string SchemeName { get; set; }

        /// <summary>Makes the handler for each request of the scheme.</summary>
        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }
}

// Stand-in for the embedded-browser library: the repository of objects bound into page scripts.
using System;
using System.Collections.Generic;
using CefSharp.Event;

namespace CefSharp
{
    /// <summary>How a registered object's members are named in scripts.</summary>
    public class BindingOptions
    {
        /// <summary>Whether member names are camel-cased for scripts (on by default).</summary>
        public bool CamelCaseJavascriptNames { get; set; } = true;
    }

    /// <summary>
    /// Objects registered by name for page scripts. No page runs here, so the binding events are
    /// never raised.
    /// </summary>
    public class JavascriptObjectRepository : IJavascriptObjectRepository
    {
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.Ordinal);

        /// <summary>Raised when a page asks for a name nothing is registered under.</summary>
        public event EventHandler<JavascriptBindingEventArgs> ResolveObject;

        /// <summary>Raised when a registered object has been bound into a page.</summary>
        public event EventHandler<JavascriptBindingCompleteEventArgs> ObjectBoundInJavascript;

        /// <summary>Registers <paramref name="objectToBind"/> under <paramref name="name"/>.</summary>
        /// <exception cref="ArgumentException"><paramref name="name"/> is empty or already registered.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="objectToBind"/> is null.</exception>
        public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("The object needs a name.", nameof(name));
            }

            if (objectToBind == null)
            {
                throw new ArgumentNullException(nameof(objectToBind));
            }

            lock (objects)
            {
                if (objects.ContainsKey(name))
                {
                    throw new ArgumentException("An object is already registered as '" + name + "'.", nameof(name));
                }

                objects.Add(name, objectToBind);
            }
        }
    }
}

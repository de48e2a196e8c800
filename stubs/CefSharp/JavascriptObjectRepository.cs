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
    /// Objects registered by name for page scripts. A page's bind request is made through
    /// <see cref="BindObjects"/>: names nothing is registered under raise <see cref="ResolveObject"/>
    /// (a handler may register then), and every name registered afterwards raises
    /// <see cref="ObjectBoundInJavascript"/>.
    /// </summary>
    public class JavascriptObjectRepository : IJavascriptObjectRepository
    {
        private readonly object sync = new object();
        private readonly Dictionary<string, Registration> objects = new Dictionary<string, Registration>(StringComparer.Ordinal);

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

            lock (sync)
            {
                if (objects.ContainsKey(name))
                {
                    throw new ArgumentException("An object is already registered as '" + name + "'.", nameof(name));
                }

                objects.Add(name, new Registration(objectToBind, isAsync, options ?? new BindingOptions()));
            }
        }

        /// <summary>Whether something is registered under <paramref name="name"/>.</summary>
        public bool IsBound(string name)
        {
            lock (sync)
            {
                return name != null && objects.ContainsKey(name);
            }
        }

        /// <summary>The object registered under <paramref name="name"/>, or null.</summary>
        public object GetObject(string name)
        {
            return Find(name)?.Value;
        }

        /// <summary>Whether the object under <paramref name="name"/> was registered as async (false if none).</summary>
        public bool IsAsync(string name)
        {
            return Find(name)?.IsAsync ?? false;
        }

        /// <summary>The binding options of the object under <paramref name="name"/>, or null.</summary>
        public BindingOptions GetBindingOptions(string name)
        {
            return Find(name)?.Options;
        }

        /// <summary>
        /// Binds <paramref name="objectNames"/> as a page asks for them (all registered names when
        /// none are given) and returns the names that were bound.
        /// </summary>
        public IList<string> BindObjects(params string[] objectNames)
        {
            string[] names = objectNames;
            if (names == null || names.Length == 0)
            {
                lock (sync)
                {
                    names = new List<string>(objects.Keys).ToArray();
                }
            }

            var bound = new List<string>();
            foreach (var name in names)
            {
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                if (!IsBound(name))
                {
                    ResolveObject?.Invoke(this, new JavascriptBindingEventArgs(this, name));
                }

                if (IsBound(name))
                {
                    bound.Add(name);
                    ObjectBoundInJavascript?.Invoke(this, new JavascriptBindingCompleteEventArgs(this, name));
                }
            }

            return bound;
        }

        private Registration Find(string name)
        {
            lock (sync)
            {
                Registration registration;
                return name != null && objects.TryGetValue(name, out registration) ? registration : null;
            }
        }

        private sealed class Registration
        {
            public Registration(object value, bool isAsync, BindingOptions options)
            {
                Value = value;
                IsAsync = isAsync;
                Options = options;
            }

            public object Value { get; }

            public bool IsAsync { get; }

            public BindingOptions Options { get; }
        }
    }
}

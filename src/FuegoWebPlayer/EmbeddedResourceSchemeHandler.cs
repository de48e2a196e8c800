/*
 * Serves CefSharp requests for the resource scheme from files embedded in the running assembly.
 * The factory makes a new handler for each request. The handler turns the URL's host and path into
 * manifest resource names and tries four candidates in order: plain, customer folder, plain with
 * locale, and customer folder with locale. The first one that exists becomes the response stream,
 * with a MIME type taken from the file extension; if none exists, the request is cancelled. Every
 * request reads the language from the dialog controller's shared context, so that language must be
 * set first.
 */
using System;
using System.IO;
using System.Reflection;
using CefSharp;
using Intuit.Dalvevik.Ttd.Views.Controllers;


namespace Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer
{
    public class EmbeddedResourceSchemeHandler : ResourceHandler
    {
        private static readonly string TAG = typeof(EmbeddedResourceSchemeHandler).ToString();

        public override CefReturnValue ProcessRequestAsync(IRequest request, ICallback requestCompletedCallback)
        {
            var uri = new Uri(request.Url);

            var resource = uri.Authority + uri.AbsolutePath;

            // Only paths that contain images are lowercased, so image lookups ignore URL casing
            // while other names must match the embedded names exactly.
            if (resource.Contains("images"))
            {
                resource = resource.ToLower();
            }

            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = assembly.GetName().Name + "." + resource.Replace("/", ".");
            var fuegoCustomer = assembly.GetName().Name + ".turbotax." + resource.Replace("/", ".");
            // Inserts the lowercased language after every images segment, so with language EN the
            // name ending images.a.png becomes images.en.a.png.
            var localeResourceName = resourceName.Replace("images", "images." + DialogController.Instance.dialogContext.Language.ToLower());
            // For a path that begins with assets, this swaps the two leading segments so the name
            // points into the customer subfolder under assets.
            fuegoCustomer = fuegoCustomer.Replace("turbotax.assets", "assets.turbotax");
            var fuegoLocale = fuegoCustomer.Replace("images", "images." + DialogController.Instance.dialogContext.Language.ToLower());

            

            // Plain names are checked before customer names, and names without a locale before
            // localized ones, so a generic file hides a localized file with the same path.
            if (assembly.GetManifestResourceInfo(resourceName) != null)
            {
                Stream = assembly.GetManifestResourceStream(resourceName);
                // The extension comes from the requested path, which has the same extension as the
                // matched name.
                MimeType = Cef.GetMimeType(Path.GetExtension(resource));
                requestCompletedCallback.Continue();
                return CefReturnValue.ContinueAsync;
            }

            if (assembly.GetManifestResourceInfo(fuegoCustomer) != null)
            {
                Stream = assembly.GetManifestResourceStream(fuegoCustomer);
                MimeType = Cef.GetMimeType(Path.GetExtension(resource));
                requestCompletedCallback.Continue();
                return CefReturnValue.ContinueAsync;
            }

            if (assembly.GetManifestResourceInfo(localeResourceName) != null)
            {
                Stream = assembly.GetManifestResourceStream(localeResourceName);
                MimeType = Cef.GetMimeType(Path.GetExtension(resource));
                requestCompletedCallback.Continue();
                return CefReturnValue.ContinueAsync;
            }


            if (assembly.GetManifestResourceInfo(fuegoLocale) != null)
            {
                Stream = assembly.GetManifestResourceStream(fuegoLocale);
                MimeType = Cef.GetMimeType(Path.GetExtension(resource));
                requestCompletedCallback.Continue();
                return CefReturnValue.ContinueAsync;
            }
            


            // not found: the request is cancelled, so the browser reports an error
            return CefReturnValue.Cancel;
        }

        /// <summary>
        /// The base starts as text/html with no stream, and a successful lookup replaces both.
        /// </summary>
        public EmbeddedResourceSchemeHandler() : base("text/html", null, false, null)
        {
        }
            
    }

    public class EmbeddedResourceSchemeHandlerFactory : ISchemeHandlerFactory
    {
        public IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
        {
            return new EmbeddedResourceSchemeHandler();
        }

        public static string SchemeName { get { return "resource"; } }
    }
}

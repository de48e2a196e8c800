/*
 * Holds string constants for the MIME types and file extensions of web content such as pages,
 * scripts, images, styles, fonts and cache manifests. Nothing here links a type to an extension,
 * so code that uses them pairs the two by matching names.
 */
namespace Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer
{
    public class MimeType
    {
        public const string HTML = "text/html";
        public const string JAVASCRIPT = "text/javascript";
        public const string PNG = "image/png";
        /// <summary>
        /// The .appcache and .manifest extensions below both correspond to this one type.
        /// </summary>
        public const string CACHE_MANIFEST = "text/cache-manifest";
        public const string CSS = "text/css";
        public const string WOFF = "application/font-woff";
        public const string SVG = "image/svg+xml";
        /// <summary>
        /// A generic binary type with no matching extension constant.
        /// </summary>
        public const string OCTET_STREAM = "application/octet-stream";
    }

    public class FileExtensions
    {
        public const string HTML = ".html";
        public const string JAVASCRIPT = ".js";
        public const string PNG = ".png";
        public const string APPCACHE = ".appcache"; //html5 application cache manifest
        public const string MANIFEST = ".manifest";//application cache manifest
        public const string CSS = ".css";
        public const string WOFF = ".woff";
        public const string SVG = ".svg";
    }
}

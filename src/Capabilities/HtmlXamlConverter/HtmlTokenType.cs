namespace Intuit.Dalvevik.Ttd.Views.Capabilities.HtmlXamlConverter
{
    /// <devdoc>
    /// This is a listing of all the different tokens that the tokenizer will
    /// tokenize out of a chunk of HTML. 
    /// </devdoc>
    internal enum HtmlTokenType
    {
        /// <devdoc>
        /// This token marks the start of an opening HTML tag (just a '&lt;' character).
        /// </devdoc>
        OpeningTagStart,

        /// <devdoc>
        /// This token marks the start of a closing HTML tag (just a '&lt;/' characters).
        /// </devdoc>
        ClosingTagStart,

        /// <devdoc>
        /// This token marks the end of an HTML tag (the '&gt;' character).
        /// </devdoc>
        TagEnd,

        /// <devdoc>
        /// This token marks the end of an empty HTML tag (the '/&gt;' characters).
        /// </devdoc>
        EmptyTagEnd,

        /// <devdoc>
        /// This token marks the start of an attribute value (the '=' character).
        /// </devdoc>
        EqualSign,

        /// <devdoc>
        /// This is a general name token type such as those used for tag names,
        /// attribute names, etc.
        /// </devdoc>
        Name,

        /// <devdoc>
        /// This token is used for attribute values (strings inside double quotes).
        /// </devdoc>
        Atom,

        /// <devdoc>
        /// This token is used to represent core content text.
        /// </devdoc>
        Text,

        /// <devdoc>
        /// This token is used to delimit special comments that should not be
        /// interpreted by the HTML parser. 
        /// </devdoc>
        Comment,

        /// <devdoc>
        /// The token returned when EOF has been reached.
        /// </devdoc>
        EOF
    }
}

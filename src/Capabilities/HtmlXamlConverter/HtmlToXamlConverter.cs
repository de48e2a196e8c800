using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Intuit.Dalvevik.Ttd.Views.Capabilities.HtmlXamlConverter
{
    /// <devdoc>
    /// This class turns a chunk of HTML into XAML text for a FlowDocument (or a Section). It
    /// understands p, div, br, b, strong, i, em, u, a, ul, ol, li and h1..h6; other tags are
    /// dropped but their text is kept, script and style are dropped with their content.
    /// Malformed markup never throws, and the output is always well-formed XML. It uses no
    /// WPF type, so it can be tested anywhere.
    /// </devdoc>
    internal static class HtmlToXamlConverter
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        /// <devdoc>
        /// This converts the HTML to XAML. The root is a FlowDocument when asFlowDocument is true,
        /// else a Section. Null is treated as empty text.
        /// </devdoc>
        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
        {
            var output = new StringBuilder();
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            using (XmlWriter writer = XmlWriter.Create(output, settings))
            {
                // xml:space keeps the spaces this class already collapsed, since XAML would
                // otherwise trim the ones next to element tags.
                writer.WriteStartElement(asFlowDocument ? "FlowDocument" : "Section", XamlNamespace);
                writer.WriteAttributeString("xml", "space", null, "preserve");
                new Builder(writer).Convert(new HtmlLexer(htmlString ?? string.Empty));
                writer.WriteEndElement();
            }
            return output.ToString();
        }

        /// <devdoc>
        /// This is what an open XAML element can hold: the root holds blocks, a List holds
        /// ListItems, a ListItem holds blocks, a Paragraph and an inline hold inlines.
        /// </devdoc>
        private enum Kind { Root, List, Item, Paragraph, Inline }

        /// <devdoc>
        /// This is one open XAML element; Tag is the HTML tag that opened it, or null when the
        /// element was only implied by its content.
        /// </devdoc>
        private sealed class Frame
        {
            public string Tag;
            public Kind Kind;
            public string Element;
        }

        /// <devdoc>
        /// This walks the tokens and writes the XAML elements, keeping the stack of open elements.
        /// </devdoc>
        private sealed class Builder
        {
            private static readonly string[] HeadingSizes = { "24", "20", "18", "16", "14", "12" };
            private readonly XmlWriter writer;
            private readonly List<Frame> stack = new List<Frame>();
            private bool atLineStart = true;
            private bool pendingSpace;

            public Builder(XmlWriter writer)
            {
                this.writer = writer;
                stack.Add(new Frame { Kind = Kind.Root });
            }

            private Kind Top => stack[stack.Count - 1].Kind;

            public void Convert(HtmlLexer lexer)
            {
                for (HtmlTokenType token = lexer.Next(); token != HtmlTokenType.EOF; token = lexer.Next())
                {
                    if (token == HtmlTokenType.Text)
                    {
                        Text(lexer.Value);
                    }
                    else if (token == HtmlTokenType.OpeningTagStart || token == HtmlTokenType.ClosingTagStart)
                    {
                        bool opening = token == HtmlTokenType.OpeningTagStart;
                        string tag = lexer.Next() == HtmlTokenType.Name ? lexer.Value.ToLowerInvariant() : string.Empty;
                        string attribute = null, href = null;
                        bool equalSign = false;
                        for (token = lexer.Next(); token == HtmlTokenType.Name || token == HtmlTokenType.EqualSign || token == HtmlTokenType.Atom; token = lexer.Next())
                        {
                            if (token == HtmlTokenType.EqualSign) { equalSign = attribute != null; }
                            else if (equalSign) { if (attribute == "href") { href = WebUtility.HtmlDecode(lexer.Value).Trim(); } attribute = null; equalSign = false; }
                            else if (token == HtmlTokenType.Name) { attribute = lexer.Value.ToLowerInvariant(); }
                        }
                        if (token == HtmlTokenType.EOF) { break; }
                        if (!opening) { CloseTo(tag); continue; }
                        if (tag == "script" || tag == "style")
                        {
                            if (token == HtmlTokenType.TagEnd) { lexer.SkipRawText(tag); }
                            continue;
                        }
                        Open(tag, href);
                        if (token == HtmlTokenType.EmptyTagEnd) { CloseTo(tag); }
                    }
                }
                while (stack.Count > 1) { Pop(); }
            }

            private void Open(string tag, string href)
            {
                switch (tag)
                {
                    case "p":
                    case "div":
                        EnsureBlock();
                        Push(tag, Kind.Paragraph, "Paragraph");
                        break;
                    case "h1": case "h2": case "h3": case "h4": case "h5": case "h6":
                        EnsureBlock();
                        Push(tag, Kind.Paragraph, "Paragraph", "FontWeight", "Bold", "FontSize", HeadingSizes[tag[1] - '1']);
                        break;
                    case "ul":
                    case "ol":
                        EnsureBlock();
                        Push(tag, Kind.List, "List", "MarkerStyle", tag == "ul" ? "Disc" : "Decimal");
                        break;
                    case "li":
                        int list = stack.FindLastIndex(f => f.Kind == Kind.List);
                        if (list < 0) { EnsureBlock(); Push(null, Kind.List, "List", "MarkerStyle", "Disc"); }
                        else { while (stack.Count > list + 1) { Pop(); } }
                        Push(tag, Kind.Item, "ListItem");
                        break;
                    case "br":
                        EnsureInline();
                        writer.WriteStartElement("LineBreak", XamlNamespace);
                        writer.WriteEndElement();
                        atLineStart = true;
                        pendingSpace = false;
                        break;
                    case "b": case "strong": OpenInline(tag, "Bold"); break;
                    case "i": case "em": OpenInline(tag, "Italic"); break;
                    case "u": OpenInline(tag, "Underline"); break;
                    case "a":
                        if (IsLink(href) && !stack.Exists(f => f.Element == "Hyperlink")) { OpenInline(tag, "Hyperlink", "NavigateUri", href); }
                        else { OpenInline(tag, "Span"); }
                        break;
                }
            }

            /// <devdoc>
            /// This opens an inline element; a space pending before it is written outside it.
            /// </devdoc>
            private void OpenInline(string tag, string element, params string[] attributes)
            {
                EnsureInline();
                if (pendingSpace && !atLineStart) { writer.WriteString(" "); }
                pendingSpace = false;
                Push(tag, Kind.Inline, element, attributes);
            }

            private static bool IsLink(string href)
            {
                Uri uri;
                return href != null && Uri.TryCreate(href, UriKind.Absolute, out uri)
                    && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto);
            }

            /// <devdoc>
            /// This writes text with its whitespace collapsed as HTML does: runs become one space,
            /// and spaces at the start or end of a line are left out.
            /// </devdoc>
            private void Text(string raw)
            {
                string collapsed = Regex.Replace(raw, @"[ \t\r\n\f]+", " ");
                string core = Clean(WebUtility.HtmlDecode(collapsed.Trim(' ')));
                if (core.Length == 0)
                {
                    pendingSpace |= collapsed.Length > 0 && (Top == Kind.Paragraph || Top == Kind.Inline) && !atLineStart;
                    return;
                }
                EnsureInline();
                writer.WriteString((pendingSpace || collapsed[0] == ' ') && !atLineStart ? " " + core : core);
                atLineStart = false;
                pendingSpace = collapsed[collapsed.Length - 1] == ' ';
            }

            /// <devdoc>
            /// This drops the characters that XML cannot hold (such as control characters and
            /// lone surrogates from numeric entities).
            /// </devdoc>
            private static string Clean(string text)
            {
                var result = new StringBuilder(text.Length);
                for (int i = 0; i < text.Length; i++)
                {
                    if (XmlConvert.IsXmlChar(text[i])) { result.Append(text[i]); }
                    else if (i + 1 < text.Length && XmlConvert.IsXmlSurrogatePair(text[i + 1], text[i])) { result.Append(text[i]).Append(text[++i]); }
                }
                return result.ToString();
            }

            private void EnsureInline()
            {
                if (Top == Kind.List) { Push(null, Kind.Item, "ListItem"); }
                if (Top == Kind.Root || Top == Kind.Item) { Push(null, Kind.Paragraph, "Paragraph"); }
            }

            private void EnsureBlock()
            {
                while (Top == Kind.Paragraph || Top == Kind.Inline) { Pop(); }
                if (Top == Kind.List) { Push(null, Kind.Item, "ListItem"); }
            }

            /// <devdoc>
            /// This closes the innermost element opened by the tag and all inside it; a closing
            /// tag with nothing open to match is ignored.
            /// </devdoc>
            private void CloseTo(string tag)
            {
                int index = stack.FindLastIndex(f => f.Tag == tag);
                while (index > 0 && stack.Count > index) { Pop(); }
            }

            private void Push(string tag, Kind kind, string element, params string[] attributes)
            {
                writer.WriteStartElement(element, XamlNamespace);
                for (int i = 0; i + 1 < attributes.Length; i += 2) { writer.WriteAttributeString(attributes[i], attributes[i + 1]); }
                stack.Add(new Frame { Tag = tag, Kind = kind, Element = element });
                if (kind != Kind.Inline) { atLineStart = true; pendingSpace = false; }
            }

            private void Pop()
            {
                writer.WriteEndElement();
                if (Top != Kind.Inline) { atLineStart = true; pendingSpace = false; }
                stack.RemoveAt(stack.Count - 1);
            }
        }

        /// <devdoc>
        /// This cuts HTML into tokens. Outside a tag it gives Text, Comment and the tag starts;
        /// inside a tag it gives Name, EqualSign, Atom, TagEnd and EmptyTagEnd.
        /// </devdoc>
        private sealed class HtmlLexer
        {
            private readonly string html;
            private int position;
            private bool inTag;

            public HtmlLexer(string html)
            {
                this.html = html;
            }

            /// <devdoc>
            /// This is the text of the last Name, Atom or Text token.
            /// </devdoc>
            public string Value { get; private set; }

            public HtmlTokenType Next()
            {
                return inTag ? NextInTag() : NextOutsideTag();
            }

            /// <devdoc>
            /// This skips the raw content of a script or style element, up to its closing tag.
            /// </devdoc>
            public void SkipRawText(string tag)
            {
                int end = html.IndexOf("</" + tag, position, StringComparison.OrdinalIgnoreCase);
                position = end < 0 ? html.Length : end;
            }

            private HtmlTokenType NextOutsideTag()
            {
                if (position >= html.Length) { return HtmlTokenType.EOF; }
                if (At("<!--")) { return Comment(html.IndexOf("-->", position + 4, StringComparison.Ordinal), 3); }
                if (At("<!") || At("<?")) { return Comment(html.IndexOf('>', position), 1); }
                if (At("</") && position + 2 < html.Length && char.IsLetter(html[position + 2]))
                {
                    position += 2;
                    inTag = true;
                    return HtmlTokenType.ClosingTagStart;
                }
                if (IsTagStart(position))
                {
                    position++;
                    inTag = true;
                    return HtmlTokenType.OpeningTagStart;
                }
                int start = position++;
                while (position < html.Length && !(html[position] == '<' && (IsTagStart(position) || At("</") || At("<!") || At("<?")))) { position++; }
                Value = html.Substring(start, position - start);
                return HtmlTokenType.Text;
            }

            private HtmlTokenType NextInTag()
            {
                while (position < html.Length && char.IsWhiteSpace(html[position])) { position++; }
                if (position >= html.Length) { return HtmlTokenType.EOF; }
                char c = html[position];
                if (c == '>') { position++; inTag = false; return HtmlTokenType.TagEnd; }
                if (At("/>")) { position += 2; inTag = false; return HtmlTokenType.EmptyTagEnd; }
                if (c == '=') { position++; return HtmlTokenType.EqualSign; }
                if (c == '"' || c == '\'')
                {
                    int end = html.IndexOf(c, position + 1);
                    end = end < 0 ? html.Length : end;
                    Value = html.Substring(position + 1, end - position - 1);
                    position = Math.Min(end + 1, html.Length);
                    return HtmlTokenType.Atom;
                }
                int start = position++;
                while (position < html.Length && !char.IsWhiteSpace(html[position]) && ">=\"'".IndexOf(html[position]) < 0 && !At("/>")) { position++; }
                Value = html.Substring(start, position - start);
                return HtmlTokenType.Name;
            }

            private HtmlTokenType Comment(int end, int endLength)
            {
                position = end < 0 ? html.Length : end + endLength;
                return HtmlTokenType.Comment;
            }

            private bool At(string text)
            {
                return string.CompareOrdinal(html, position, text, 0, text.Length) == 0;
            }

            private bool IsTagStart(int index)
            {
                return html[index] == '<' && index + 1 < html.Length && char.IsLetter(html[index + 1]);
            }
        }
    }
}

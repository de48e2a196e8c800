/*
 * Checks the HTML-to-XAML converter by loading its output as XML and looking up elements in the
 * WPF presentation namespace. One test maps each supported tag, entity and whitespace rule to its
 * flow-content element. Another checks the Section root used when no FlowDocument is requested. A
 * theory checks that scripts, styles, comments, unsupported tags and broken markup leave only
 * their text.
 */
using System.Linq;
using System.Xml;
using Intuit.Dalvevik.Ttd.Views.Capabilities.HtmlXamlConverter;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class HtmlToXamlConverterTests
    {
        /// <summary>
        /// All finds elements only in this namespace, so output written in any other namespace
        /// would not be found.
        /// </summary>
        private const string Xaml = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static XmlDocument Convert(string html, bool asFlowDocument = true)
        {
            var document = new XmlDocument();
            // LoadXml throws if the converter's output is not well-formed XML, so every test also
            // checks well-formedness.
            document.LoadXml(HtmlToXamlConverter.ConvertHtmlToXaml(html, asFlowDocument));
            return document;
        }

        private static XmlElement[] All(XmlDocument document, string name)
        {
            return document.GetElementsByTagName(name, Xaml).Cast<XmlElement>().ToArray();
        }

        [Fact]
        public void EachSupportedElementBecomesItsXamlElement()
        {
            XmlDocument document = Convert(
                "<h1>Title</h1><p>Tom &amp; Jerry &lt;3&gt; &quot;q&quot; &apos;s&apos;&nbsp;&#65;&#x42;<br/>next   line</p>" +
                "<div><b>bold</b> <strong>strong</strong> <i>it</i> <em>em</em> <u>under</u> " +
                "<a href=\"https://example.com/help?a=1&amp;b=2\">help</a> <a href=\"javascript:alert(1)\">bad</a></div>" +
                "<ul><li>one</li><li>two</li></ul><ol><li>first</ol>loose text");

            XmlElement root = document.DocumentElement;
            Assert.Equal("FlowDocument", root.LocalName);
            Assert.Equal(Xaml, root.NamespaceURI);
            // The index is 1 because the heading is Paragraph 0. Each entity is decoded: nbsp
            // becomes U+00A0 and the numeric references become A and B.
            Assert.Equal("Tom & Jerry <3> \"q\" 's'\u00A0AB", All(document, "Paragraph")[1].FirstChild.Value);
            // Runs of spaces collapse to one, so the three spaces in the source give "next line".
            Assert.Equal("next line", All(document, "LineBreak").Single().NextSibling.Value);
            Assert.Equal(new[] { "bold", "strong" }, All(document, "Bold").Select(e => e.InnerText));
            Assert.Equal(new[] { "it", "em" }, All(document, "Italic").Select(e => e.InnerText));
            Assert.Equal("under", All(document, "Underline").Single().InnerText);
            XmlElement link = All(document, "Hyperlink").Single();
            // The &amp; in the href is decoded in NavigateUri.
            Assert.Equal("https://example.com/help?a=1&b=2", link.GetAttribute("NavigateUri"));
            Assert.Equal("help", link.InnerText);
            // The javascript: link does not become a Hyperlink; its text survives in a plain Span.
            Assert.Equal("bad", All(document, "Span").Single().InnerText);
            Assert.Equal("bold strong it em under help bad", All(document, "Paragraph")[2].InnerText);
            // h1 becomes a bold Paragraph, not a separate heading element.
            XmlElement heading = All(document, "Paragraph")[0];
            Assert.Equal("Title", heading.InnerText);
            Assert.Equal("Bold", heading.GetAttribute("FontWeight"));
            XmlElement[] lists = All(document, "List");
            // ul gives Disc markers and ol gives Decimal markers.
            Assert.Equal(new[] { "Disc", "Decimal" }, lists.Select(e => e.GetAttribute("MarkerStyle")));
            // Each ListItem must hold exactly one element, a Paragraph holding the item's text.
            Assert.Equal(new[] { "one", "two" }, lists[0].ChildNodes.Cast<XmlElement>()
                .Select(item => Assert.IsType<XmlElement>(Assert.Single(item.ChildNodes)))
                .Select(paragraph => paragraph.LocalName == "Paragraph" ? paragraph.InnerText : null));
            // The li that is never closed inside the ol still yields a ListItem.
            Assert.Equal("ListItem", lists[1].FirstChild.LocalName);
            // Text after the last block is wrapped in its own Paragraph at the end of the root.
            Assert.Equal("loose text", root.LastChild.InnerText);
            Assert.Equal("Paragraph", root.LastChild.LocalName);
        }

        [Fact]
        public void WithoutFlowDocumentTheRootIsASection()
        {
            XmlDocument document = Convert("plain <b>text</b>", false);

            Assert.Equal("Section", document.DocumentElement.LocalName);
            Assert.Equal("Paragraph", document.DocumentElement.FirstChild.LocalName);
            Assert.Equal("plain text", document.DocumentElement.InnerText);
        }

        /// <summary>
        /// Each row pairs an input with the root's expected InnerText. Script and style contents
        /// vanish, and font and table tags are dropped while their text stays. Stray and unclosed
        /// tags are ignored, an unknown entity stays literal, &amp;#0; yields nothing, an
        /// unterminated attribute swallows the rest of the input, and null gives an empty document.
        /// </summary>
        [Theory]
        [InlineData("<p>a<script type=\"text/javascript\">if (x < 1) alert('x');</script>b<style>p{color:red}</style></p>", "ab")]
        [InlineData("<font color=red>a</font><!-- hidden --><table><tr><td>b</td></tr></table>", "ab")]
        [InlineData("<p>a<b>b</i></ul></p></p><li>c<a href=x", "abc")]
        [InlineData("<p>a < b &bogus; &#0;</p></div><p", "a < b &bogus; ")]
        [InlineData("<div <b>x</b>><p attr=\"unclosed>y", "x>")]
        [InlineData(null, "")]
        public void MalformedOrForeignMarkupLeavesOnlyText(string html, string text)
        {
            XmlDocument document = Convert(html);

            Assert.Equal(text, document.DocumentElement.InnerText);
            // No script or font element may appear in the XAML namespace.
            Assert.DoesNotContain(All(document, "*"), e => e.LocalName == "script" || e.LocalName == "font");
        }
    }
}

/*
 * A RichTextBox that shows content from one of two sources: an RTF file named by FilePath, or an
 * HTML string set through the attached Text property. Changing FilePath calls OnFileChanged, which
 * loads the file's RTF into the control's existing Document. Changing Text converts the HTML to
 * XAML and parses it into a new FlowDocument. Every Hyperlink in that document is subscribed to
 * HyperlinkNavigate, and the new document then replaces the control's Document. Separately, each
 * CustomRichTextBox instance catches bubbling hyperlink navigation and opens the link only when
 * OpenLinksInBrowser is true.
 */
using Intuit.Dalvevik.Ttd.Views.Capabilities.HtmlXamlConverter;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace Intuit.Dalvevik.Ttd.Views.CustomControls
{
    public class CustomRichTextBox : RichTextBox
    {
        /// <summary>
        /// Registered under the name FilePath, and every change of value runs OnFileChanged,
        /// including changes that come through a binding.
        /// </summary>
        static public DependencyProperty FileProperty =
            DependencyProperty.Register("FilePath", typeof(string), typeof(CustomRichTextBox),
                new PropertyMetadata(OnFileChanged));

        public CustomRichTextBox() : base()
        {
            // Hyperlink.RequestNavigate is a bubbling routed event, so this one handler on the
            // control receives navigation from any hyperlink inside its document.
            AddHandler(Hyperlink.RequestNavigateEvent, new RoutedEventHandler(HandleHyperlinkClick));
        }

        private void HandleHyperlinkClick(Object inSender, RoutedEventArgs inArgs)
        {
            // When the flag is false the event is left unhandled and keeps routing up the tree.
            if (OpenLinksInBrowser)
            {
                var hl = inArgs.Source as Hyperlink;

                if (hl != null)
                {
                    Process.Start(hl.NavigateUri.ToString());
                    // Marking the event handled stops it from bubbling any further past this
                    // control.
                    inArgs.Handled = true;
                }
            }
        }

        public bool OpenLinksInBrowser { get; set; }

        public string FilePath
        {
            get { return (string)GetValue(FileProperty); }
            set { SetValue(FileProperty, value); }
        }

        static void OnFileChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var richTextBox = d as CustomRichTextBox;

            if (richTextBox == null)
            {
                return;
            }

            // Use the flow document that already exists!
            ReadFile(richTextBox.FilePath, richTextBox.Document);
        }

        static void ReadFile(string inFilename, FlowDocument inFlowDocument)
        {
            // File.Exists returns false for a null or missing path, and in that case the current
            // content is left unchanged.
            bool fileExists = File.Exists(inFilename);

            if (fileExists)
            {
                // Otherwise only the last TextRage gets displayed
                TextRange txtRange = new TextRange(inFlowDocument.ContentStart, inFlowDocument.ContentEnd);

                // Load the text
                using (FileStream fs = new FileStream(inFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Loading replaces the whole range with the parsed RTF; an exception from
                    // malformed RTF is not caught here and reaches whoever set FilePath.
                    txtRange.Load(fs, DataFormats.Rtf);
                }
            }
        }

        // Using a DependencyProperty as the backing store for Text.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached(name: @"Text", propertyType: typeof(string), ownerType: typeof(CustomRichTextBox),
                defaultMetadata: new UIPropertyMetadata(
                    defaultValue: null,
                    propertyChangedCallback: OnValueChanged));

        /// <summary>
        /// Accessors for the attached property, which accept any RichTextBox and not only this
        /// class.
        /// </summary>
        public static string GetText(RichTextBox o)
        {
            return (string)o.GetValue(TextProperty);
        }

        public static void SetText(RichTextBox o, string value)
        {
            o.SetValue(TextProperty, value);
        }

        private static void OnValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // The hard cast throws if the property is attached to an element that is not a
            // RichTextBox.
            var richTextBox = (RichTextBox)dependencyObject;

            // A null value is turned into an empty string before conversion; if the parse result
            // is not a FlowDocument, flowDocument is null and the control's Document is set to
            // null.
            var flowDocument = XamlReader.Parse(HtmlToXamlConverter.ConvertHtmlToXaml((e.NewValue ?? string.Empty).ToString(), true)) as FlowDocument;
            HyperlinksSubscriptions(flowDocument);
            richTextBox.Document = flowDocument;
        }

        private static void HyperlinksSubscriptions(FlowDocument flowDocument)
        {
            if (flowDocument == null)
            {
                return;
            }

            // Each call works on a freshly parsed document, so no hyperlink is subscribed twice;
            // ToList collects the full tree before any handler is attached.
            GetLogicalDescendants(flowDocument).OfType<Hyperlink>().ToList().ForEach(i =>
            {
                i.RequestNavigate += HyperlinkNavigate;
            });
        }

        /// <summary>
        /// Yields the logical tree depth-first, each parent before its children; OfType drops
        /// non-element children such as plain strings.
        /// </summary>
        private static IEnumerable<DependencyObject> GetLogicalDescendants(DependencyObject root)
        {
            foreach (DependencyObject child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
            {
                yield return child;

                foreach (DependencyObject grandChild in GetLogicalDescendants(child))
                    yield return grandChild;
            }
        }

        private static void HyperlinkNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            // This handler runs on the hyperlink itself before the event bubbles, so setting
            // Handled means HTML-loaded links open whatever OpenLinksInBrowser says.
            e.Handled = true;
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Intuit.Dalvevik.Ttd.Views.Capabilities.Print
{
    /// <summary>
    /// This class contails method to print WPF element
    /// </summary>
    public class PrintWPFElement
    {
        /// <summary>
        /// This method will open print dialog windows and print active browser
        /// </summary>
        /// <param name="container">UIElement</param>
        public static void Print(FrameworkElement container)
        {
            PrintDialog printDialog = new PrintDialog();
            // ShowDialog returns a nullable bool; only an explicit true prints, and a cancel
            // leaves the element untouched.
            if (printDialog.ShowDialog() == true)
            {
                System.Printing.PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);

                //get scale of the print wrt to screen of WPF visual
                double scale = System.Math.Min(capabilities.PageImageableArea.ExtentWidth /
                               container.ActualWidth, capabilities.PageImageableArea.ExtentHeight /
                               container.ActualHeight);

                //Transform the Visual to scale
                Transform currentTransformation = container.LayoutTransform;
                // The smaller ratio keeps the aspect ratio and fits both sides. For example, a
                // 768x1056 page and a 1024x768 control give min(0.75, 1.375) = 0.75.
                container.LayoutTransform = new ScaleTransform(scale, scale);

                //get the size of the printer page
                Size originalSize = new Size(container.ActualWidth, container.ActualHeight);
                Size pageSize = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight);
                container.Measure(pageSize);

                //update the layout of the visual to the printer page size.
                container.Arrange(new Rect(new System.Windows.Point(capabilities.PageImageableArea.OriginWidth, capabilities.PageImageableArea.OriginHeight), pageSize));

                printDialog.PrintVisual(container, "Print Results");
                // The original transform and on-screen size are restored after printing, so the
                // element returns to its earlier layout.
                container.LayoutTransform = currentTransformation;
                container.Measure(originalSize);
                container.Arrange(new Rect(new System.Windows.Point(0, 0), originalSize));
            }
        }
    }
}

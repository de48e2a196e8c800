/*
 * Places a progress window over its owner once it has loaded, and takes the data context from the
 * caller so the window's bindings can show status. The Loaded handler picks a layout from the
 * owner's state. When the owner is minimized it does nothing. When the owner is maximized it fills
 * the owner's full area, either at the origin or shifted right by the content width. Otherwise it
 * matches the size of the owner's content and lines up with that content's bottom edge. Owner has
 * to be set before the window loads for any of this to apply.
 */
namespace Intuit.Dalvevik.Ttd.Views.NativeUtils.ProgressDialog.UserControls
{
    using System.Windows;
     
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : Window
    {
        public ProgressDialog(object datacontext)
        {
            InitializeComponent();
            // Placement waits for Loaded because the owner content's ActualWidth and ActualHeight
            // are only reliable after layout has run.
            Loaded += ProgressDialog_Loaded;
            DataContext = datacontext;
        }
        
        /// <summary>
        /// Once the control is loaded, update the position and size from the owner window
        /// </summary>
        private void ProgressDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // If there is no owner, or its content is not a FrameworkElement, the window keeps
            // whatever position it already had.
            if (Owner != null)
            {
                FrameworkElement content = Owner.Content as FrameworkElement;
                if (content != null)
                {
                    if (Owner.WindowState == WindowState.Minimized)
                    {
                        return;
                    }
                    else if (Owner.WindowState == WindowState.Maximized && Owner.Content != null && Owner.Content is FrameworkElement)
                    {
                        // Compares the owner's horizontal midpoint with the content width. For
                        // example, with Left 0, Width 1920 and content 1200 wide, 960 < 1200, so
                        // the dialog goes to 0,0.
                        if (Owner.Left + (Owner.Width / 2) < content.ActualWidth)
                        {
                            Left = 0;
                            Top = 0;
                            Width = Owner.ActualWidth;
                            Height = Owner.ActualHeight;
                        }
                        else
                        {
                            Left = content.ActualWidth;
                            Top = 0;
                            Width = Owner.ActualWidth;
                            Height = Owner.ActualHeight;
                        }
                    }
                    else if (Owner.Content != null && Owner.Content is FrameworkElement)
                    {
                        Left = Owner.Left;
                        // Pushes the dialog down by the owner's height minus the content's height.
                        // For example, owner Top 100, ActualHeight 800 and content 760 give Top
                        // 140.
                        Top = Owner.Top + (Owner.ActualHeight - content.ActualHeight);
                        Width = content.ActualWidth;
                        Height = content.ActualHeight;
                    }
                    else
                    {
                        Left = Owner.Left;
                        Top = Owner.Top;
                        Width = Owner.ActualWidth;
                        Height = Owner.ActualHeight;
                    }
                }
            }
        }
    }
}

using System.Windows;

namespace Intuit.Dalvevik.Ttd.Views.Native.AppShell
{
    /// <summary>
    /// The main window; it shows the region content of its AppShellViewModel.
    /// </summary>
    public partial class AppShellWindow : Window
    {
        public AppShellWindow()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a second WPF resource dictionary theme, whose constructor only loads its XAML
 * through InitializeComponent.
 */
using System.Windows.Markup;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Intuit.Dalvevik.Ttd.Views.Themes
{
    public partial class MFCTheme : ResourceDictionary
    {
        public MFCTheme()
        {
            InitializeComponent();
        }
    }
}

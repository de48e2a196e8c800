using System.ComponentModel;
using Intuit.Dalvevik.Ttd.Views.Native.Dialogs;

namespace Intuit.Dalvevik.Ttd.Views
{
    /// <summary>
    /// Base of the view models: property change notification, the localized texts and the title
    /// of the window that shows the view.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region Fields

        private readonly LocaleManager localeManager = new LocaleManager();

        #endregion

        #region Properties

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The texts of the dialog context's language.
        /// </summary>
        public LocaleManager LocaleManagerProp
        {
            get
            {
                return localeManager;
            }
        }

        /// <summary>
        /// The shared window title unless a view model names its own.
        /// </summary>
        public virtual string WindowTitle
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.BrowserWindowTitleKey);
            }
        }

        #endregion

        #region Methods

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}

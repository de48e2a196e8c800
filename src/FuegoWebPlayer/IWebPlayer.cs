namespace Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer
{
    /// <summary>
    /// Generic interface to wrap WebPlayers generically
    /// </summary>
    public interface IWebPlayer
    {
        /// <summary>
        /// Method to invoke javascript functions in webplayers
        /// </summary>
        /// <param name="methodName">Name of the function to execute in the webplayer</param>
        /// <param name="parameters">array of parameters in the format of string that need to be passed to the function</param>
        void ExecuteJavascriptAsync(string methodName, params string[] parameters);

        #region Methods

        /// <summary>
        /// Defines the ShowDevTools
        /// </summary>
        void ShowDevTools();
        #endregion Methods
    }
}

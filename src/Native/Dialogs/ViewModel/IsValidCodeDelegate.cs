namespace Intuit.Dalvevik.Ttd.Views.Native.Dialogs.ViewModel
{
    /// <summary>
    /// Delegate that validates a code
    /// </summary>
    /// <param name="code">code to validate</param>
    /// <param name="taxp">taxp value</param>
    public delegate int IsValidCodeDelegate(string code, int taxp);
}

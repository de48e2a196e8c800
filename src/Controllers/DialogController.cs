using Intuit.Dalvevik.Ttd.Views.Context;

namespace Intuit.Dalvevik.Ttd.Views.Controllers
{
    /// <summary>
    /// Gives the dialogs and the pages they load the context they show in.
    /// </summary>
    public class DialogController
    {
        private static readonly DialogController instance = new DialogController();

        public static DialogController Instance
        {
            get
            {
                return instance;
            }
        }

        public IContext dialogContext { get; private set; }

        private DialogController()
        {
            dialogContext = ApplicationContext.Instance.getContext();
        }
    }
}

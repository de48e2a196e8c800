/*
 * Carries a feature and action pair as a plain mutable object.
 */
namespace Intuit.Dalvevik.Ttd.Archery.Handlers
{
    internal class NavigationState
    {
        /// <summary>
        /// Leaves both properties null until they are set.
        /// </summary>
        public NavigationState()
        {
        }

        public NavigationState(string feature, string action)
        {
            Feature = feature;
            Action = action;
        }

        public string Feature { get; set; }

        public string Action { get; set; }
    }
}

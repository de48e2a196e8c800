namespace Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer
{
    /// <summary>
    /// Defines the <see cref="IFuegoWebPlayer" />
    /// </summary>
    public interface IFuegoWebPlayer
    {
        #region Methods

        /// <summary>
        /// Defines the StartTopicFlow
        /// </summary>
        /// <param name="topicFlowDefinition"> topic flow definition.</param>
        void StartTopicFlow(string topicFlowDefinition);
        #endregion Methods
    }
}

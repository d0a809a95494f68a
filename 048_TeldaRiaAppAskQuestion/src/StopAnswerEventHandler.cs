namespace TeldaRia.App.AskQuestion
{
    /// <summary>The end of answering on the ask-question page (FrmAskQuestion passes null).</summary>
    public delegate void StopAnswerEventHandler(object sender);
}

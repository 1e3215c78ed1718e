namespace PuCommon.Views.Interfaces
{
    /// <summary>
    /// Marks a window that reports its loading through the ProgressManager.
    /// </summary>
    public interface ISupportProgressManagerForm
    {
    }
}

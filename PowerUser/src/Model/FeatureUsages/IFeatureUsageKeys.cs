namespace PowerUser.Model.FeatureUsages
{
    /// <summary>
    /// The usage keys of the features that the framework runs for every add-in.
    /// </summary>
    public interface IFeatureUsageKeys
    {
        string TabExplorerActivate { get; }
        string TabExplorerOpenFileDirectory { get; }
        string TabExplorerRename { get; }
    }
}

namespace PowerUser.Model.Charts
{
    /// <summary>
    /// A chart task pane's view model, holding the options of ChartSettings for the pane to bind.
    /// </summary>
    public interface IChartSettings
    {
    }
}

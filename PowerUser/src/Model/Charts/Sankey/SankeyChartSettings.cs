/*
 * Settings for Sankey charts; adds nothing to the shared ChartSettings.
 */
namespace PowerUser.Model.Charts.Sankey
{
    public class SankeyChartSettings : ChartSettings
    {
    }
}

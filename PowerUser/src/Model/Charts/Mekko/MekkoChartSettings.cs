/*
 * Settings for Mekko charts; adds nothing to the shared ChartSettings.
 */
namespace PowerUser.Model.Charts.Mekko
{
    public class MekkoChartSettings : ChartSettings
    {
    }
}

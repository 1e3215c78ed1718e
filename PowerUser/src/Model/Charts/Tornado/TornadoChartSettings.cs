/*
 * Settings for Tornado charts; adds nothing to the shared ChartSettings.
 */
namespace PowerUser.Model.Charts.Tornado
{
    public class TornadoChartSettings : ChartSettings
    {
    }
}

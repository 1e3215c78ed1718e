/*
 * The chart kinds; ChartManager uses each name in its titles, messages and range names.
 */
namespace PowerUser.Model.Charts
{
    public enum ChartType
    {
        Mekko,
        Sankey,
        Tornado,
        Waterfall,
        LikertScale
    }
}

/*
 * Names the seven task panes, from the library and tab explorer to maps.
 */
namespace PowerUser.Model.TaskPane
{
    public enum TaskPaneEnum
    {
        Library,
        TabExplorer,
        Mekko,
        Sankey,
        Waterfall,
        Tornado,
        Maps
    }
}

namespace PowerUser.Model
{
    /// <summary>
    /// What a chart's group shape keeps: the name of its source range, so that the chart can be refreshed.
    /// </summary>
    public class TaskPaneShapeGroup
    {
        public string RangeName { get; set; }
    }

    public class ChartShapeGroup : TaskPaneShapeGroup
    {
        /// <summary>
        /// From 1.6.469 on, the data labels carry the series' font settings.
        /// </summary>
        public const string CURRENT_VERSION = "1.6.469.0";

        public string Version { get; set; }

        public ChartShapeGroup()
        {
        }

        public ChartShapeGroup(string rangeName)
        {
            RangeName = rangeName;
            Version = CURRENT_VERSION;
        }
    }
}

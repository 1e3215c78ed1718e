using System.Collections.Generic;

namespace PowerUser.Model.Maps
{
    /// <summary>
    /// What a data map's group shape keeps in its alternative text: its data range and how its
    /// areas are coloured.
    /// </summary>
    public class MapsGroup : TaskPaneShapeGroup
    {
        public bool IsGrandientColor { get; set; }
        public bool IsRangesColor { get; set; }
        public string GradientColor { get; set; }
        public List<RangeSettings> RangesSettings { get; set; } = new List<RangeSettings>();
    }

    public enum RangeOperator
    {
        GreaterThanOrEqual,
        GreaterThan
    }

    /// <summary>
    /// What a range's threshold is compared with: the area's value, or its percentage of the
    /// largest value.
    /// </summary>
    public enum RangeComparison
    {
        Value,
        Percentage
    }

    /// <summary>
    /// One colour range: an area whose value passes the threshold takes the colour, the ranges
    /// being tried in their order.
    /// </summary>
    public class RangeSettings
    {
        public double ComparisonValue { get; set; }
        public RangeOperator RangeOperator { get; set; }
        public string RangeColorHexa { get; set; }
        public RangeComparison RangeComparison { get; set; }

        public bool Matches(double value, double maxValue)
        {
            var compared = RangeComparison == RangeComparison.Percentage ? (maxValue == 0 ? 0 : value * 100 / maxValue) : value;
            return RangeOperator == RangeOperator.GreaterThan ? compared > ComparisonValue : compared >= ComparisonValue;
        }
    }

    /// <summary>
    /// The settings the maps pane applies to a map.
    /// </summary>
    public class MapSettings
    {
        public bool ShowAreaNames { get; set; }
        public bool ShowCities { get; set; }
        public bool ShowValues { get; set; }
        public bool ShowColorLegend { get; set; }
        public PuCommon.Model.PuColor OutlineColor { get; set; }
        public bool IsGradient { get; set; }
        public bool IsRanges { get; set; }
        public PuCommon.Model.PuColor GradientColor { get; set; }
        public List<RangeSettings> RangesSettings { get; set; }
    }
}

using PowerUser.Model.Charts;
using PuCommon.Model;

namespace PowerUser.ViewModels.Charts
{
    /// <summary>
    /// A series as the chart task panes list it, with the colours of its shapes and of its labels.
    /// </summary>
    public class PuSerieViewModel
    {
        public PuSerie Serie { get; set; }
        public PuColorViewModel FillColor { get; set; }
        public PuColorViewModel LabelColor { get; set; }
    }

    public class PuCategoryViewModel
    {
        public PuCategory Category { get; set; }
    }

    /// <summary>
    /// The look of one series, read from the chart's shapes and kept when the chart is drawn again.
    /// </summary>
    public class PuSerieSettings
    {
        public string Name { get; set; }
        public PuColor FillColor { get; set; }
        public PuColor LabelColor { get; set; }
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }
        public float LabelSize { get; set; }
    }

    public class PuCategorySettings
    {
        public string Name { get; set; }
        public bool IsTotal { get; set; }
    }
}

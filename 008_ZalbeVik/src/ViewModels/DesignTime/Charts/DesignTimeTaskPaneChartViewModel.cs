/*
 * Gives the designer a chart task pane with a sample title, and overrides the base's refresh,
 * selection, update and shape hooks with empty bodies.
 */
using ZalbeVik.ViewModels.Charts;

namespace ZalbeVik.ViewModels.DesignTime.Charts
{
    internal class DesignTimeTaskPaneChartViewModel : TaskPaneChartsBase
    {
        public DesignTimeTaskPaneChartViewModel()
        {
            ExcelChartTitle = "Chart title";
        }

        /// <summary>
        /// There is no setter here, so the name stays null.
        /// </summary>
        protected override string TotalChartShapeName { get; }

        /// <summary>
        /// Returning false means no shape is ever treated as a border.
        /// </summary>
        protected override bool IsBorderShape(string shapeName)
        {
            return false;
        }

        public override void OnSeriesSelectionChange(int selectedIndex)
        {
        }

        protected override void RefreshDatas()
        {
        }

        protected override void Update(string fillHexaColor, string labelHexaColor, bool isBold, bool isItalic, float labelSize)
        {
        }

        protected override void UpdateShapes(bool updateSeries, bool updateMarkets, bool updateTotals, bool updateLabels)
        {
        }
    }
}

/*
 * Builds a map with MapHelperTests.AddMap that has a title shape, ties it to the MapData range
 * through its alternative text and selects it. It then checks that the maps pane reads the title,
 * writes edits back straight away, and that a new pane instance reads the range colour settings
 * back.
 */
using Xunit;
using ZalbeVik.Tests.Model;
using ZalbeVik.ViewModels.Maps;

namespace ZalbeVik.Tests.Views
{
    [Collection("Excel008")]
    public class MapsPaneTests
    {
        [Fact]
        public void PaneEditsTheSelectedMapsTitleAndColoursItsAreasByRange()
        {
            var map = MapHelperTests.AddMap(out _, "POWER_USER_DATA_MAP_TITLE");
            // The JSON names the range from which the pane reads the areas' values.
            map.AlternativeText = "{\"RangeName\":\"MapData\"}";
            map.GroupItems.Item("POWER_USER_DATA_MAP_TITLE").TextFrame2.TextRange.Text = "Sales";
            // The pane works on the selected map, so the selection must come before Initialize.
            map.Select();

            var viewModel = new TaskPaneMapsViewModel();
            viewModel.Initialize();
            Assert.Equal("Sales", viewModel.Title);
            Assert.True(viewModel.IsGradientChecked);

            viewModel.Title = "Sales 2026";
            viewModel.IsRangesChecked = true;
            viewModel.IsGradientChecked = false;
            // Each setter applies at once. The second range's colour recolours North and East,
            // while South keeps the colour given by another range.
            viewModel.RangesSettings[1].NewHexaColor = "#00FF00";

            Assert.Equal("Sales 2026", map.GroupItems.Item("POWER_USER_DATA_MAP_TITLE").TextFrame2.TextRange.Text);
            Assert.Equal(0xC47244, map.GroupItems.Item("South").Fill.ForeColor.RGB);
            Assert.Equal(0x00FF00, map.GroupItems.Item("North").Fill.ForeColor.RGB);
            Assert.Equal(0x00FF00, map.GroupItems.Item("East").Fill.ForeColor.RGB);

            // A new instance reads range mode and colour back, so the settings are not held only
            // by the first view model.
            var reopened = new TaskPaneMapsViewModel();
            reopened.Initialize();
            Assert.True(reopened.IsRangesChecked);
            Assert.Equal("#00FF00", reopened.RangesSettings[1].NewHexaColor);
        }
    }
}

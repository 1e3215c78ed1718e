/*
 * Tests the library pane and the inserter against the Excel fixture. The static constructor copies
 * the example icons extension into the extensions folder once, before any test loads extensions
 * from it. The tests cover extension loading and tag search, inserting an icon at the active cell
 * and styling it, writing each chart item to its own sheet, and grouping a map from a file of area
 * outlines that is then coloured from cell values. OpenOn creates and initializes the insert view
 * model for one library type.
 */
using System.IO;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model.Enums;
using PowerUser.Model.Managers;
using PowerUser.Model.Maps;
using PowerUser.ViewModels.Library;
using PuExtension.IconsExample;
using Xunit;
using ZalbeVik.Model.CustomUI.ContextMenus;
using ZalbeVik.Model.CustomUI.Ribbon;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Library.Icons;
using ZalbeVik.Model.Managers;
using ZalbeVik.Tests.Model;
using ZalbeVik.ViewModels.Library;

namespace ZalbeVik.Tests.Views
{
    [Collection("Excel008")]
    public class LibraryPaneTests
    {
        /// <summary>
        /// The example extension in the add-in's Extensions folder, once per run, before any is loaded from there.
        /// </summary>
        static LibraryPaneTests()
        {
            Directory.CreateDirectory(ExtensionManager.ExtensionsFolder);
            // Passing true overwrites the file, so a copy left by an earlier run does not make
            // this fail.
            File.Copy(typeof(IconsExtension).Assembly.Location, Path.Combine(ExtensionManager.ExtensionsFolder, "PuExtension.IconsExample.dll"), true);
        }

        private static InsertLibraryItemsViewModel OpenOn(LibraryType libraryType)
        {
            var viewModel = new InsertLibraryItemsViewModel();
            viewModel.Initialize(libraryType);
            return viewModel;
        }

        [Fact]
        public void TheExampleIsLoadedAsAnIconsExtensionAndItsItemsAreSearchedByTheirTags()
        {
            // Exactly one icons extension is loaded, and none of the maps type.
            Assert.Equal("PuExtension.IconsExample", Assert.Single(ExtensionManager.LoadExtensions(ExtensionType.Icons)).Namespace);
            Assert.Empty(ExtensionManager.LoadExtensions(ExtensionType.Maps));

            var viewModel = OpenOn(LibraryType.Icons);

            // Items appear in the extension's order, and the last filter is the search box.
            Assert.Equal(new[] { "arrow-right", "arrow-left", "star" }, viewModel.Images.Cast<PuLibraryImageViewModel>().Select(i => i.Id));
            Assert.True(viewModel.Filters.Last().IsSearch);
            // Setting SearchText filters at once, leaving only "star" for "rating".
            viewModel.SearchText = "rating";
            Assert.Equal("star", ((PuLibraryImageViewModel)Assert.Single(viewModel.Images)).Id);
            // The pictures library has no items.
            Assert.Empty(OpenOn(LibraryType.Pictures).Images);
        }

        [Fact]
        public void AnIconIsInsertedAtTheActiveCellAndTheIconStylesApplyToIt()
        {
            // Both Dicts are read and their values discarded, so only reading them matters before
            // the insert and the gallery click below.
            _ = new RibbonConstantsExcel().Dicts;
            _ = new ContextMenusConstantsExcel().Dicts;
            var excel = new ExcelFixture();
            excel["C3"].Select();
            var viewModel = OpenOn(LibraryType.Icons);

            // Images[2] is the third item, "star".
            viewModel.InsertCommand.Execute(viewModel.Images[2]);

            var picture = excel.ActiveSheet.Shapes.Item(1);
            Assert.Equal(MsoShapeType.msoPicture, picture.Type);
            // The picture's top-left corner lands on C3's top-left corner.
            Assert.Equal((float)excel["C3"].Left, picture.Left);
            Assert.Equal((float)excel["C3"].Top, picture.Top);
            Assert.True(ContextualShapesManager.Instance.HasShapeIcon());
            // The icon-style gallery click on the selected icon groups a shape named
            // POWER_USER_ICON_BACKGROUND with it.
            new OfficeActionManagerExcel().OnGalleryButtonClicked("CONTEXT_MENU_SHAPE_ICON_STYLE_ITEM_2");
            Assert.Contains(ShapeIconsManager.Instance.GetSelectedShapeIcons().Single().GroupItems, s => s.Name == "POWER_USER_ICON_BACKGROUND");
        }

        [Fact]
        public void EachChartItemIsWrittenOnItsOwnSheetWithItsChart()
        {
            new ExcelFixture();
            // Each pair is a chart id and a cell that must hold the last label written for that
            // chart.
            foreach (var (id, lastLabel) in new[] { ("ConversionFunnel1", "A7"), ("PopulationPyramid", "A12") })
            {
                var chart = PuExcelInserter.Instance.InsertChart(id);

                // The chart's parent is the sheet its data went to. That sheet is named after the
                // id, has "Series1" in B1 and holds exactly one chart object.
                Worksheet sheet = chart.Parent;
                Assert.Equal(id, sheet.Name);
                Assert.Equal("Series1", sheet.Range["B1"].Value);
                Assert.NotNull(sheet.Range[lastLabel].Value);
                Assert.Equal(1, ((ChartObjects)sheet.ChartObjects()).Count);
            }
        }

        [Fact]
        public void AMapIsGroupedAsADataMapThatIsColouredFromItsRange()
        {
            var excel = new ExcelFixture();
            var content = Path.GetTempFileName();
            // Each line gives an area name followed by points separated by semicolons. North has
            // four points and South three.
            File.WriteAllLines(content, new[] { "North;0,0;100,0;100,50;0,50", "South;0,50;100,50;50,100" });

            var map = PuExcelInserter.Instance.InsertMap("Regions", content);

            // The group takes the fixed map shape name, and its areas are named from the file in
            // line order.
            Assert.Equal(PuMapHelper.MAP_SHAPE_NAME, map.Name);
            Assert.Equal(new[] { "North", "South" }, map.GroupItems.Cast<Shape>().Select(s => s.Name));
            excel["B1"].Value = 10.0;
            excel["B2"].Value = 20.0;
            // The group's own fill colour is what the highest value is shaded toward.
            map.Fill.ForeColor.RGB = 0x0000FF;
            // After the refresh, North, with the lower value (10 in B1), ends at 0xFFFFFF. South,
            // with the higher value (20 in B2), takes the group's fill colour.
            MapHelper.Instance.RefreshMaps();
            Assert.Equal(0xFFFFFF, map.GroupItems.Item("North").Fill.ForeColor.RGB);
            Assert.Equal(0x0000FF, map.GroupItems.Item("South").Fill.ForeColor.RGB);
            File.Delete(content);
        }
    }
}

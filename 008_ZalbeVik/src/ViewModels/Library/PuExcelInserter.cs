using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.Enums;
using PowerUser.Model.Library.Icons;
using PowerUser.Model.Managers;
using PowerUser.Model.Maps;
using PowerUser.ViewModels.Library;
using PuCommon.Model.FeatureUsages;
using PuCommon.Model.Helpers;
using ZalbeVik.Model;
using ZalbeVik.Model.FeatureUsages;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Library.Charts;
using ZalbeVik.Model.Library.Charts.Content;

namespace ZalbeVik.ViewModels.Library
{
    /// <summary>
    /// The library pane of Excel: the library it opens on, set by the ribbon button that opens it,
    /// and the insertion of its items into the active workbook.
    /// </summary>
    internal class PuExcelInserter
    {
        public static PuExcelInserter Instance { get; } = new PuExcelInserter();

        public LibraryType StartupLibrary { get; private set; }

        /// <summary>
        /// The content of each chart item, by the item's id.
        /// </summary>
        private static readonly Dictionary<string, Action<ChartWorksheet>> ChartContents = new Dictionary<string, Action<ChartWorksheet>>
        {
            { nameof(ConversionFunnel1), ConversionFunnel1.Create },
            { nameof(PopulationPyramid), PopulationPyramid.Create }
        };

        private PuExcelInserter()
        {
        }

        public void SetStartupLibrary(LibraryType libraryType)
        {
            StartupLibrary = libraryType;
        }

        public void Insert(PuLibraryImageViewModel image)
        {
            var extensionType = ExtensionManager.GetExtensionType(image.Extension.Namespace);
            if (extensionType == ExtensionType.Charts)
                InsertChart(image.Id);
            else if (extensionType == ExtensionType.Maps)
                InsertMap(image.Id, image.ContentPath);
            else
                InsertPicture(image.ContentPath, image.Extension.InsertFactor, extensionType == ExtensionType.Icons);
        }

        /// <summary>
        /// The picture at the active cell, its own size times the factor, selected. An icon carries
        /// the icon key, so that the icon styles apply to it.
        /// </summary>
        internal Shape InsertPicture(string contentPath, float insertFactor, bool isIcon)
        {
            var cell = ConstantsExcel.Instance.Application.ActiveCell;
            var picture = ConstantsExcel.Instance.ActiveSheet.Shapes.AddPicture(contentPath, MsoTriState.msoFalse, MsoTriState.msoTrue, (float)cell.Left, (float)cell.Top, -1, -1);
            picture.LockAspectRatio = MsoTriState.msoTrue;
            picture.Width *= insertFactor;
            if (isIcon)
                picture.AlternativeText = new PuKeyValue(ShapeIconsManagerBase.ICON_KEY, ((int)ShapeIconStyle.Style1).ToString()).Serialize();
            picture.Select();
            FeatureUsageManager.Update(isIcon ? FeatureUsageKeysExcel.LIBRARY_ICONS_INSERT : FeatureUsageKeysExcel.LIBRARY_LOCAL_PICTURES_INSERT);
            return picture;
        }

        /// <summary>
        /// A new sheet with the chart's cells and a chart of its range beside them.
        /// </summary>
        internal ChartObject InsertChart(string id)
        {
            var chartWorksheet = new ChartWorksheet(true) { Name = id };
            ChartContents[id](chartWorksheet);
            var sheet = WorkbookManager.Instance.CreateChartWorksheet(chartWorksheet.Name);
            foreach (var chartCell in chartWorksheet.Cells)
            {
                var cell = (Range)sheet.Cells[chartCell.Row, chartCell.Col];
                cell.Formula = chartCell.Formula;
                if (chartCell.NumberFormat != null)
                    cell.NumberFormat = chartCell.NumberFormat;
            }
            var source = sheet.Range[chartWorksheet.NeoChartRangeAddress];
            var chartObject = WorksheetManager.Instance.AddChart(sheet, source.Left + source.Width + 20, source.Top, 480, 288);
            chartObject.Chart.SetSourceData(source);
            FeatureUsageManager.Update(FeatureUsageKeysExcel.LIBRARY_CHARTS_INSERT);
            return chartObject;
        }

        /// <summary>
        /// A new sheet with the map's data range from A1 (the area names, and their values to fill
        /// in beside them), named for the map, and right of it the areas grouped as a data map. The
        /// content has one line per area: its name, then the points of its outline, as
        /// "name;x,y;x,y;...".
        /// </summary>
        internal Shape InsertMap(string id, string contentPath)
        {
            var areas = File.ReadAllLines(contentPath).Where(l => l.Trim().Length > 0).Select(l => l.Split(';')).ToList();
            var sheet = WorkbookManager.Instance.CreateMapWorksheet(id);
            var rangeName = "MapData" + Guid.NewGuid().ToString("N");
            sheet.Range[$"A1:B{areas.Count}"].Name = rangeName;
            var shapes = new List<OfficeShape>();
            for (var i = 0; i < areas.Count; i++)
            {
                ((Range)sheet.Cells[i + 1, 1]).Value = areas[i][0];
                var points = new float[areas[i].Length - 1, 2];
                for (var p = 1; p < areas[i].Length; p++)
                {
                    var xy = areas[i][p].Split(',');
                    points[p - 1, 0] = float.Parse(xy[0], CultureInfo.InvariantCulture);
                    points[p - 1, 1] = float.Parse(xy[1], CultureInfo.InvariantCulture);
                }
                var area = sheet.Shapes.AddPolyline(points);
                area.Name = areas[i][0];
                shapes.Add(new ExcelShape(area));
            }
            var map = ((ExcelShape)WorksheetManager.Instance.GroupShapes(shapes)).Shape;
            map.Left = (float)sheet.Range["D1"].Left;
            map.Name = PuMapHelper.MAP_SHAPE_NAME;
            map.AlternativeText = new MapsGroup { RangeName = rangeName }.Serialize();
            FeatureUsageManager.Update(FeatureUsageKeysExcel.LIBRARY_MAPS_INSERT);
            return map;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.Maps;
using PowerUser.Model.TaskPane;
using PuCommon.Model.Helpers;
using ZalbeVik.Model.TaskPanes;

namespace ZalbeVik.Model.Helpers
{
    /// <summary>
    /// The data maps of the active sheet: a group named PuMapHelper.MAP_SHAPE_NAME whose alternative text
    /// names the data range (area names in its first column, values in its second), one shape per
    /// area named as the area, and optional legend shapes.
    /// </summary>
    internal partial class MapHelper
    {
        public static MapHelper Instance { get; } = new MapHelper();

        private MapHelper()
        {
        }

        private static List<Shape> GetMaps()
        {
            return ConstantsExcel.Instance.ActiveSheet.Shapes.Cast<Shape>().Where(s => s.Name == PuMapHelper.MAP_SHAPE_NAME && s.AlternativeText != "").ToList();
        }

        /// <summary>
        /// The map when it is the one selected shape.
        /// </summary>
        private static Shape GetSelectedMap()
        {
            var selection = ConstantsExcel.Instance.Application.Selection;
            if (selection == null || selection is Range)
                return null;
            ShapeRange shapeRange = selection.ShapeRange;
            return shapeRange.Count == 1 && shapeRange.Name == PuMapHelper.MAP_SHAPE_NAME ? shapeRange.Item(1) : null;
        }

        private static Shape GetMapItem(string name)
        {
            return GetSelectedMap()?.GroupItems.Cast<Shape>().FirstOrDefault(s => s.Name == name);
        }

        public bool HasMaps()
        {
            return GetMaps().Any();
        }

        public bool HasLegend()
        {
            return GetMapItem(PuMapHelper.LEGEND_SHAPE_NAME) != null;
        }

        public bool HasColorLegend()
        {
            return GetMapItem(PuMapHelper.COLOR_LEGEND_SHAPE_NAME) != null;
        }

        public void SelectLegend()
        {
            GetMapItem(PuMapHelper.LEGEND_SHAPE_NAME)?.Select();
        }

        public void SelectColorLegend()
        {
            GetMapItem(PuMapHelper.COLOR_LEGEND_SHAPE_NAME)?.Select();
        }

        /// <summary>
        /// Colours each area of each map from its value in the data range, with the colouring the
        /// maps pane saved with the map, or else from white for the smallest value to the map's
        /// colour (its fill colour) for the largest.
        /// </summary>
        public void RefreshMaps()
        {
            foreach (var map in GetMaps())
            {
                var mapsGroup = map.AlternativeText.Deserialize<MapsGroup>();
                if (ExcelChart.Instance.GetRange(mapsGroup.RangeName, out _)?.Range == null)
                {
                    LogHelper.Warning($"The data range {mapsGroup.RangeName} of a map no longer exists");
                    continue;
                }
                var shape = new ExcelShape(map);
                if (!ColorAreas(shape, mapsGroup))
                {
                    mapsGroup.GradientColor = shape.FillForeColor.HexaColor;
                    ColorAreas(shape, mapsGroup);
                }
            }
        }

        private static int Blend(int color, double ratio)
        {
            int channel(int shift) => (int)Math.Round(255 - (255 - ((color >> shift) & 0xFF)) * ratio) << shift;
            return channel(0) | channel(8) | channel(16);
        }

        /// <summary>
        /// Opens the maps pane for the selected map.
        /// </summary>
        public void EditMapDesign()
        {
            TaskPaneManagerExcel.Instance.ShowTaskPane(TaskPaneEnum.Maps);
        }
    }
}

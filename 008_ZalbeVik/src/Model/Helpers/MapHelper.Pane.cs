using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.Maps;
using PowerUser.ViewModels.Library.Maps;
using PuCommon.Model;
using PuCommon.Model.Helpers;

namespace ZalbeVik.Model.Helpers
{
    /// <summary>
    /// What the maps pane asks of a map: its colour ranges, and the map redrawn from the pane's
    /// settings, which the map keeps in its alternative text.
    /// </summary>
    internal partial class MapHelper
    {
        public bool HasLegendShapes()
        {
            return HasLegend();
        }

        public void UpdateMap(OfficeShape map, MapSettings settings)
        {
            var mapsGroup = PuMapHelper.InitializeMapsGroup(map);
            mapsGroup.RangesSettings = settings.RangesSettings;
            UpdateMapShape(map, settings, mapsGroup);
        }

        /// <summary>
        /// Applies the settings, colours each area from its value in the map's data range
        /// (a gradient from white to the gradient colour, or the first range it passes) and saves
        /// the colouring with the map.
        /// </summary>
        public void UpdateMapShape(OfficeShape map, MapSettings settings, MapsGroup mapsGroup)
        {
            PuMapHelper.ApplySettings(map, settings);
            mapsGroup.IsGrandientColor = settings.IsGradient;
            mapsGroup.IsRangesColor = settings.IsRanges;
            if (settings.GradientColor != null && !settings.GradientColor.Color.IsEmpty)
                mapsGroup.GradientColor = settings.GradientColor.HexaColor;
            map.AlternativeText = mapsGroup.Serialize();
            ColorAreas(map, mapsGroup);
        }

        /// <summary>
        /// Colours each area from its value in the map's data range with the colouring the map
        /// keeps; false when it keeps none (neither ranges nor a gradient colour).
        /// </summary>
        private static bool ColorAreas(OfficeShape map, MapsGroup mapsGroup)
        {
            if (!mapsGroup.IsRangesColor && mapsGroup.GradientColor == null)
                return false;
            var values = GetAreaValues(mapsGroup.RangeName);
            if (values.Count == 0)
                return true;
            var min = values.Values.Min();
            var max = values.Values.Max();
            foreach (var area in PuMapHelper.GetAreas(map))
            {
                if (!values.TryGetValue(area.Name, out var value))
                    continue;
                if (mapsGroup.IsRangesColor)
                {
                    var range = mapsGroup.RangesSettings?.FirstOrDefault(r => r.Matches(value, max));
                    if (range != null)
                        area.FillForeColor = new PuColor(range.RangeColorHexa);
                }
                else if (mapsGroup.GradientColor != null)
                {
                    var color = ColorTranslatorRgb(mapsGroup.GradientColor);
                    area.FillForeColor = new PuColor(System.Drawing.ColorTranslator.FromOle(Blend(color, max > min ? (value - min) / (max - min) : 1)));
                }
            }
            return true;
        }

        private static int ColorTranslatorRgb(string hexaColor)
        {
            return System.Drawing.ColorTranslator.ToOle(new PuColor(hexaColor).Color);
        }

        /// <summary>
        /// Each area's value: names in the data range's first column, values in its second.
        /// </summary>
        private static Dictionary<string, double> GetAreaValues(string rangeName)
        {
            var values = new Dictionary<string, double>();
            var range = rangeName == null ? null : ExcelChart.Instance.GetRange(rangeName, out _)?.Range;
            if (range == null)
                return values;
            foreach (Range row in range.Rows)
            {
                if (((Range)row.Cells[1, 2]).Value is double value)
                    values[Convert.ToString(((Range)row.Cells[1, 1]).Value)] = value;
            }
            return values;
        }

        public List<RangeSettingsViewModel> GetRangesSettings(MapsGroup mapsGroup, EventHandler<RangeSettingsViewModel> onChanged, bool isInDesignMode)
        {
            if (mapsGroup.RangesSettings == null || mapsGroup.RangesSettings.Count == 0)
            {
                mapsGroup.RangesSettings = new List<RangeSettings> { CreateRangeSettings(mapsGroup, true, isInDesignMode) };
                mapsGroup.RangesSettings.Add(CreateRangeSettings(mapsGroup, false, isInDesignMode));
            }
            var viewModels = mapsGroup.RangesSettings.Select((r, i) => new RangeSettingsViewModel(r, i, onChanged)).ToList();
            for (var i = 0; i < viewModels.Count; i++)
                viewModels[i].UpdateWhenValueIs(mapsGroup.RangesSettings, i);
            return viewModels;
        }

        /// <summary>
        /// A range to add after the map's ranges: the first one from the largest value, the next
        /// ones from half the threshold of the last one; in the theme's accent colour.
        /// </summary>
        public RangeSettings CreateRangeSettings(MapsGroup mapsGroup, bool isFirst, bool isInDesignMode)
        {
            var color = isInDesignMode ? "#4472C4" : ConstantsExcel.Instance.ColorHelper.ThemeColorAccent1.HexaColor;
            double threshold;
            if (isFirst || mapsGroup.RangesSettings == null || mapsGroup.RangesSettings.Count == 0)
            {
                var values = isInDesignMode ? new Dictionary<string, double>() : GetAreaValues(mapsGroup.RangeName);
                threshold = values.Count == 0 ? 100 : values.Values.Max();
            }
            else
            {
                threshold = mapsGroup.RangesSettings.Last().ComparisonValue / 2;
            }
            return new RangeSettings { ComparisonValue = threshold, RangeColorHexa = color };
        }
    }
}

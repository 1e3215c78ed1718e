/*
 * Reads and changes a data map by finding its parts by shape name inside the map's group. The
 * areas are the group's items whose names do not start with MAP_SHAPE_NAME. Each named part
 * (title, area names, values, cities, colour legend) is a list of shapes that share one name. The
 * getters report whether a part exists or is visible, and GetMapSettings gathers the pane's
 * choices into a MapSettings. ApplySettings writes those choices back to the map, while the
 * colouring settings come from the map's alternative text through InitializeMapsGroup.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;
using PowerUser.ViewModels.Library.Maps;
using PuCommon.Model;
using PuCommon.Model.Helpers;

namespace PowerUser.Model.Maps
{
    /// <summary>
    /// Reads and writes a data map's parts: a group named MAP_SHAPE_NAME holding one shape per area
    /// (named as the area), and the title, labels and legends under the names below.
    /// </summary>
    public static class PuMapHelper
    {
        /// <summary>
        /// Every part name begins with MAP_SHAPE_NAME, which is how GetAreas leaves the parts out
        /// by prefix; a new part name without this prefix would be counted as an area.
        /// </summary>
        public const string MAP_SHAPE_NAME = "POWER_USER_DATA_MAP";
        public const string TITLE_SHAPE_NAME = "POWER_USER_DATA_MAP_TITLE";
        public const string AREA_NAME_SHAPE_NAME = "POWER_USER_DATA_MAP_AREA_NAME";
        public const string VALUE_SHAPE_NAME = "POWER_USER_DATA_MAP_VALUE";
        public const string CITY_SHAPE_NAME = "POWER_USER_DATA_MAP_CITY";
        public const string LEGEND_SHAPE_NAME = "POWER_USER_DATA_MAP_LEGEND";
        public const string COLOR_LEGEND_SHAPE_NAME = "POWER_USER_DATA_MAP_COLOR_LEGEND";

        /// <summary>
        /// Whether each change in the pane is applied to the map at once.
        /// </summary>
        public static bool SmoothUpdate { get; set; } = true;

        public static MapsGroup InitializeMapsGroup(OfficeShape map)
        {
            // When the alternative text deserializes to null, the map gets a new MapsGroup with
            // default settings and an empty ranges list.
            return map.AlternativeText.Deserialize<MapsGroup>() ?? new MapsGroup();
        }

        private static List<OfficeShape> GetItems(OfficeShape map, string name)
        {
            // Names are matched exactly, so every shape of one part is returned, e.g. one
            // area-name label per area.
            return map.GroupItems.Where(s => s.Name == name).ToList();
        }

        /// <summary>
        /// The area shapes: the group's items that are not one of its named parts.
        /// </summary>
        public static List<OfficeShape> GetAreas(OfficeShape map)
        {
            return map.GroupItems.Where(s => !s.Name.StartsWith(MAP_SHAPE_NAME)).ToList();
        }

        public static string GetTitle(OfficeShape map)
        {
            // Null when the map has no title shape; only the first title shape is read, while
            // UpdateMapTitle writes to all of them.
            return GetItems(map, TITLE_SHAPE_NAME).FirstOrDefault()?.Text;
        }

        public static void UpdateMapTitle(OfficeShape map, string title)
        {
            foreach (var shape in GetItems(map, TITLE_SHAPE_NAME))
                shape.Text = title;
        }

        public static bool IsMapWithAreaNames(OfficeShape map) => GetItems(map, AREA_NAME_SHAPE_NAME).Any();
        public static bool IsMapWithValues(OfficeShape map) => GetItems(map, VALUE_SHAPE_NAME).Any();
        public static bool IsMapWithCity(OfficeShape map) => GetItems(map, CITY_SHAPE_NAME).Any();

        /// <summary>
        /// A part counts as shown when at least one of its shapes is visible; a map without the
        /// part reads as not shown.
        /// </summary>
        private static bool IsShown(OfficeShape map, string name) => GetItems(map, name).Any(s => s.Visible == MsoTriState.msoTrue);

        public static bool GetShowAreaNames(OfficeShape map) => IsShown(map, AREA_NAME_SHAPE_NAME);
        public static bool GetShowValues(OfficeShape map) => IsShown(map, VALUE_SHAPE_NAME);
        public static bool GetShowCities(OfficeShape map) => IsShown(map, CITY_SHAPE_NAME);

        public static bool GetShowColorLegend(OfficeShape map, MapsGroup mapsGroup) => IsShown(map, COLOR_LEGEND_SHAPE_NAME);

        public static string GetOutlineColor(OfficeShape map)
        {
            // ApplySettings gives all areas one outline colour, so the first area stands for all
            // of them; null when the map has no areas.
            return GetAreas(map).FirstOrDefault()?.LineForeColor?.HexaColor;
        }

        public static MapSettings GetMapSettings(bool showAreaNames, bool showCities, bool showValues, bool showColorLegend, PuColor outlineColor, bool isGradient, bool isRanges, PuColor gradientColor, List<RangeSettingsViewModel> rangesSettings)
        {
            return new MapSettings
            {
                ShowAreaNames = showAreaNames,
                ShowCities = showCities,
                ShowValues = showValues,
                ShowColorLegend = showColorLegend,
                OutlineColor = outlineColor,
                IsGradient = isGradient,
                IsRanges = isRanges,
                GradientColor = gradientColor,
                RangesSettings = rangesSettings.Select(r => r.ToRangeSettings()).ToList()
            };
        }

        /// <summary>
        /// Shows the parts the settings ask for and outlines the areas; the areas' fill is the
        /// application's, which reads their values.
        /// </summary>
        public static void ApplySettings(OfficeShape map, MapSettings settings)
        {
            // Hides the parts the settings turn off rather than deleting them, so a later call can
            // show them again.
            void show(string name, bool visible) => GetItems(map, name).ForEach(s => s.Visible = visible ? MsoTriState.msoTrue : MsoTriState.msoFalse);
            show(AREA_NAME_SHAPE_NAME, settings.ShowAreaNames);
            show(VALUE_SHAPE_NAME, settings.ShowValues);
            show(CITY_SHAPE_NAME, settings.ShowCities);
            show(COLOR_LEGEND_SHAPE_NAME, settings.ShowColorLegend);
            // A null or empty outline colour leaves the areas' current outlines unchanged.
            if (settings.OutlineColor != null && !settings.OutlineColor.Color.IsEmpty)
                GetAreas(map).ForEach(s => s.LineForeColor = settings.OutlineColor);
        }
    }
}

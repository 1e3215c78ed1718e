/*
 * Each property is stored under its own name through the base class's GetValue and SetValue, and
 * the second argument to GetValue is the value returned when nothing is stored yet. CanShowHints
 * and ShouldUseIntellisense default to true; the other toggles default to false.
 */
using System.Collections.Generic;
using PowerUser.Model.Helpers;
using PowerUser.Model.Library.Templates;
using PuCommon.Model.Helpers;

namespace ZalbeVik.Model.Helpers
{
    /// <summary>
    /// Excel's user settings: the preference toggles of the ribbon and the add-in's options.
    /// </summary>
    public class UserSettingsManagerExcel : UserSettingsManager
    {
        public bool CanShowHints
        {
            get => GetValue(nameof(CanShowHints), true);
            set => SetValue(nameof(CanShowHints), value);
        }

        public bool DisableF1Shortcut
        {
            get => GetValue(nameof(DisableF1Shortcut), false);
            set => SetValue(nameof(DisableF1Shortcut), value);
        }

        /// <summary>
        /// PointerHelper.TryShowHide reads this setting; when it is false, the highlight bands are
        /// removed and not drawn again.
        /// </summary>
        public bool IsPointerActive
        {
            get => GetValue(nameof(IsPointerActive), false);
            set => SetValue(nameof(IsPointerActive), value);
        }

        public bool IsAutoFitActive
        {
            get => GetValue(nameof(IsAutoFitActive), false);
            set => SetValue(nameof(IsAutoFitActive), value);
        }

        public bool IsCalendarActive
        {
            get => GetValue(nameof(IsCalendarActive), false);
            set => SetValue(nameof(IsCalendarActive), value);
        }

        public bool ShouldUseIntellisense
        {
            get => GetValue(nameof(ShouldUseIntellisense), true);
            set => SetValue(nameof(ShouldUseIntellisense), value);
        }

        /// <summary>
        /// The template files the user added to the library.
        /// </summary>
        public List<ConfiguredTemplates> ConfiguredTemplatesLibraries
        {
            // The list is stored as one serialized string. When deserializing gives null, the
            // getter returns a new empty list, so callers never get null.
            get => GetValue(nameof(ConfiguredTemplatesLibraries), string.Empty).Deserialize<List<ConfiguredTemplates>>() ?? new List<ConfiguredTemplates>();
            // Each get deserializes a new list, so changing the items of a list you have read does
            // nothing until that list is assigned back here.
            set => SetValue(nameof(ConfiguredTemplatesLibraries), value.Serialize());
        }

        public string LibraryTemplatesFavoriteCategory
        {
            get => GetValue(nameof(LibraryTemplatesFavoriteCategory), string.Empty);
            set => SetValue(nameof(LibraryTemplatesFavoriteCategory), value);
        }
    }
}

/*
 * Finds a custom UI control by id by asking each registered constants object in turn and taking
 * the first one that knows the id. A miss triggers one load of the current application's constants
 * and then a second search. A miss after that throws KeyNotFoundException.
 */
using System.Collections.Generic;
using PowerUser.Model.CustomUI.Artefacts.Backstage;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.Ribbon;
using PowerUser.Model.Helpers;

namespace PowerUser.Model.CustomUI.Artefacts
{
    /// <summary>
    /// Every custom UI control by id, over the ribbon, backstage and context-menu constants. The
    /// constants register here once their dictionaries are built; an id not found yet makes the
    /// application's constants build theirs.
    /// </summary>
    public static class CustomUiConstants
    {
        private static readonly Dictionary<string, ArtefactConstants> Registered = new Dictionary<string, ArtefactConstants>();

        internal static void Register(ArtefactConstants constants)
        {
            // There is one slot per kind. Anything that is neither RibbonConstants nor
            // ContextMenusConstants is filed as backstage, and registering a second object of the
            // same kind replaces the first.
            var kind = constants is RibbonConstants ? nameof(RibbonConstants)
                : constants is ContextMenusConstants ? nameof(ContextMenusConstants)
                : nameof(BackstageConstants);
            Registered[kind] = constants;
        }

        public static ControlBase GetCustomUiControl(string id)
        {
            if (TryGetControl(id, out var control))
            {
                return control;
            }
            // This is reached only on a miss, so lookups of ids that are already registered never
            // touch the application.
            LoadApplicationConstants();
            if (TryGetControl(id, out control))
            {
                return control;
            }
            throw new KeyNotFoundException($"The custom UI control {id} is not known.");
        }

        private static bool TryGetControl(string id, out ControlBase control)
        {
            foreach (var constants in Registered.Values)
            {
                if (constants.TryGetControl(id, out control))
                {
                    return true;
                }
            }
            control = null;
            return false;
        }

        public static T GetCustomUiControl<T>(string id)
        {
            // Casting through object lets T be any type, since T is unconstrained. A T that the
            // control is not throws InvalidCastException.
            return (T)(object)GetCustomUiControl(id);
        }

        private static void LoadApplicationConstants()
        {
            var application = OfficeGlobals.Instance.PuOfficeApplication;
            // With no application there is nothing to load, so the caller goes on to the second
            // search and, if that also misses, to the throw.
            if (application == null)
            {
                return;
            }
            // The discards read Dicts only for the effect of reading it; the values are not kept.
            _ = application.RibbonConstants.Dicts;
            _ = application.BackstageConstants.Dicts;
            _ = application.ContextMenusConstants.Dicts;
        }
    }
}

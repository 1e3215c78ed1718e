/*
 * Builds the shortcut groups for an Office application's shortcut view. Four groups take their
 * lists from abstract methods that each application overrides. The other three have fixed keys,
 * and one of them names the application.
 */
using System.Collections.Generic;
using PowerUser.Model.Enums;
using PowerUser.Model.Shortcuts;
using PuCommon.ViewModels.Common;

namespace PowerUser.ViewModels
{
    /// <summary>
    /// The shortcut groups that every Office application shows; each application fills the groups
    /// whose keys differ from one application to another.
    /// </summary>
    public abstract class ShortCutViewModel : MainViewModel
    {
        /// <summary>
        /// Its enum name is put into the label of the next-window shortcut.
        /// </summary>
        protected abstract OfficeApplication OfficeApplication { get; }

        protected abstract List<Shortcut> GetFileManagementShortcuts();
        protected abstract List<Shortcut> GetCopyAndPasteShortcuts();
        protected abstract List<Shortcut> GetFormattingShortcuts();
        protected abstract List<Shortcut> GetSelectionShortcuts();

        /// <summary>
        /// These four groups replace the group's list with the one the application returns.
        /// </summary>
        protected ShortcutGroup FileManagementShortcuts()
        {
            return new ShortcutGroup("File management") { Shortcuts = GetFileManagementShortcuts() };
        }

        protected ShortcutGroup CopyAndPasteShortcuts()
        {
            return new ShortcutGroup("Copy and paste") { Shortcuts = GetCopyAndPasteShortcuts() };
        }

        protected ShortcutGroup FormattingShortcuts()
        {
            return new ShortcutGroup("Formatting") { Shortcuts = GetFormattingShortcuts() };
        }

        protected ShortcutGroup SelectionShortcuts()
        {
            return new ShortcutGroup("Selection") { Shortcuts = GetSelectionShortcuts() };
        }

        protected ShortcutGroup CancelAndRepeatShortcuts()
        {
            // The collection initializer adds to the list ShortcutGroup already holds; it does not
            // assign a new one, so that list must exist.
            return new ShortcutGroup("Cancel and repeat")
            {
                Shortcuts = { new Shortcut("Undo", "Ctrl + Z"), new Shortcut("Redo", "Ctrl + Y"), new Shortcut("Repeat the last action", "F4") }
            };
        }

        protected ShortcutGroup TextShortcuts()
        {
            return new ShortcutGroup("Text")
            {
                Shortcuts = { new Shortcut("Bold", "Ctrl + B"), new Shortcut("Italic", "Ctrl + I"), new Shortcut("Underline", "Ctrl + U") }
            };
        }

        protected ShortcutGroup NavigateInWindowsShortcuts()
        {
            // The first label reads "Next " followed by the OfficeApplication value's name and "
            // window".
            return new ShortcutGroup("Navigate in windows")
            {
                Shortcuts = { new Shortcut($"Next {OfficeApplication} window", "Ctrl + F6"), new Shortcut("Next application", "Alt + Tab"), new Shortcut("Close the window", "Ctrl + W") }
            };
        }
    }
}

/*
 * A titled group of keyboard shortcuts; the title is fixed, while the list starts empty and can be
 * filled or replaced.
 */
using System.Collections.Generic;

namespace PowerUser.Model.Shortcuts
{
    public class ShortcutGroup
    {
        public string Title { get; }
        public List<Shortcut> Shortcuts { get; set; } = new List<Shortcut>();

        public ShortcutGroup(string title)
        {
            Title = title;
        }
    }
}

// Stand-in for VSTO's Microsoft.Office.Tools (Microsoft.Office.Tools.Common): custom task panes, each a WinForms
// UserControl docked beside a host window, kept in the add-in's CustomTaskPanes collection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools
{
    public partial class CustomTaskPane : IDisposable
    {
        bool _visible;
        internal CustomTaskPane(UserControl control, string title, object window)
        {
            Control = control;
            Title = title;
            Window = window;
        }

        public UserControl Control { get; private set; }
        public string Title { get; }
        public object Window { get; }
        /// <summary>
        /// In this stub, setting DockPosition raises no DockPositionChanged, unlike VSTO, which
        /// raises that event when the dock position changes.
        /// </summary>
        public MsoCTPDockPosition DockPosition { get; set; } = MsoCTPDockPosition.msoCTPDockPositionRight;
        public int Width { get; set; } = 300;
        public int Height { get; set; } = 300;

        /// <summary>Shows or hides the pane (and its control); a change raises VisibleChanged.</summary>
        public bool Visible
        {
            get => _visible;
            set
            {
                if (Control == null || Control.IsDisposed) throw new ObjectDisposedException("CustomTaskPane");
                if (_visible == value) return;
                _visible = value;
                Control.Visible = value;
                VisibleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler VisibleChanged;
        public event EventHandler DockPositionChanged;

        public void Dispose()
        {
            Control?.Dispose();
        }
    }

    public partial class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>, IDisposable
    {
        readonly List<CustomTaskPane> _panes = new List<CustomTaskPane>();

        public int Count => _panes.Count;
        public CustomTaskPane this[int index] => _panes[index];

        public CustomTaskPane Add(UserControl control, string title) => Add(control, title, null);

        /// <summary>A new, hidden pane for the control, in the given host window (or the active one when null).</summary>
        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            var pane = new CustomTaskPane(control, title, window);
            control.Visible = false;
            _panes.Add(pane);
            return pane;
        }

        public bool Remove(CustomTaskPane customTaskPane)
        {
            customTaskPane.Dispose();
            return _panes.Remove(customTaskPane);
        }

        public void RemoveAt(int index) => Remove(_panes[index]);

        public void Dispose()
        {
            foreach (var pane in _panes.ToList()) Remove(pane);
        }

        public IEnumerator<CustomTaskPane> GetEnumerator() => _panes.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

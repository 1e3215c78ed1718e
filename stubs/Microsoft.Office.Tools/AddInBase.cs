// Stand-in for VSTO's Microsoft.Office.Tools.AddInBase (Microsoft.Office.Tools.Common): the base of the class that an
// Office application loads. As Office does, the host first asks the add-in for its ribbon through RequestService and
// the ribbon for its XML, then raises Startup (Load plays that order); it raises Shutdown when it closes.
using System;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools
{
    public abstract class AddInBase
    {
        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject() => null;

        /// <summary>
        /// Loads the created add-in in the host's order: the ribbon and its XML, then Startup. The
        /// ribbon is handed back for its callbacks.
        /// </summary>
        public IRibbonExtensibility Load(string ribbonId)
        {
            var ribbon = RequestService(typeof(IRibbonExtensibility).GUID) as IRibbonExtensibility;
            ribbon?.GetCustomUI(ribbonId);
            OnStartup();
            return ribbon;
        }

        public void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);

        public void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);

        public object RequestService(Guid serviceGuid) =>
            serviceGuid == typeof(IRibbonExtensibility).GUID ? CreateRibbonExtensibilityObject() : null;
    }
}

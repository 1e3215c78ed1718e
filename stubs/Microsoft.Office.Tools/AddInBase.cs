// Stand-in for VSTO's Microsoft.Office.Tools.AddInBase (Microsoft.Office.Tools.Common): the base of the class that an
// Office application loads. The host raises Startup once the add-in is created, asks it for its ribbon through
// RequestService, and raises Shutdown when it closes.
using System;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools
{
    public abstract class AddInBase
    {
        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject() => null;

        public void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);

        public void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);

        public object RequestService(Guid serviceGuid) =>
            serviceGuid == typeof(IRibbonExtensibility).GUID ? CreateRibbonExtensibilityObject() : null;
    }
}

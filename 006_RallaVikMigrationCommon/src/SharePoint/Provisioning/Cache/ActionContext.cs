using System;
using Microsoft.SharePoint.Client;
using RallaVik.SharePoint.WebServices.Core;

namespace RallaVik.Migration.Common.SharePoint.Provisioning.Cache
{
    /// <summary>
    /// Owns the ClientContext it is given. Disposing this instance disposes that context, so
    /// callers must not use it afterwards.
    /// </summary>
    internal abstract class ActionContext : IDisposable
    {
        private readonly DateTime _created = DateTime.Now;
        private bool _disposed;

        private protected ActionContext(ClientContext context, SPTargetObject parentTargetObject)
        {
            Context = context;
            ParentTargetObject = parentTargetObject;
        }

        internal TimeSpan Age
        {
            get { return DateTime.Now - _created; }
        }

        internal ClientContext Context { get; }
        internal SPTargetObject ParentTargetObject { get; }

        /// <summary>
        /// Indicates that the context is from SharePoint Online.
        /// </summary>
		/// <returns>True if SharePoint Online; otherwise false.</returns>
        public bool IsSpoContext()
        {
            return UrlUtility.IsSharePointOnline(Context.Url);
        }

        /// <summary>
		/// Indicates that the context supports the OverwriteVersion functionality.
		/// </summary>
		/// <returns>True if SharePoint Online or SharePoint 2019+; otherwise false.</returns>
		public bool SupportsOverwriteVersion()
        {
            // Online contexts qualify without reading ServerVersion.
            if (IsSpoContext()) return true;
            // Major 15 or lower never qualifies. A higher major qualifies only from build 10337
            // on, so 16.0.10336 returns false.
            if (Context.ServerVersion.Major <= 15) return false;
            return Context.ServerVersion.Build >= 10337;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Calls after the first one do nothing.
            if (!_disposed)
            {
                if (disposing) Context.Dispose();
                _disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

/*
 * Keeps at most one live add-file context and one add-folder context for the whole process. Each
 * is reused while it targets the same parent object and is younger than the configured maximum
 * age. GetContext swaps in a fresh context through a SerialDisposable, which disposes the one it
 * replaces, and Clear disposes both.
 */
using System;
using System.Reactive.Disposables;

namespace RallaVik.Migration.Common.SharePoint.Provisioning.Cache
{
    internal static class ActionContextCache
    {
        /// <summary>
        /// A configured age outside the range of ten minutes to one day falls back to 30 minutes;
        /// for example, a setting of 5 minutes yields 30 minutes.
        /// </summary>
        private static TimeSpan s_contextMaxAge =
            Properties.Settings.Default.ClientContextMaxAge >= TimeSpan.FromMinutes(10) &&
            Properties.Settings.Default.ClientContextMaxAge <= TimeSpan.FromDays(1)
                ? Properties.Settings.Default.ClientContextMaxAge
                : TimeSpan.FromMinutes(30);
        
        private static SerialDisposable s_currentAddFileContext = new SerialDisposable();
        private static SerialDisposable s_currentAddFolderContext = new SerialDisposable();

        internal static AddFileContext GetAddFileContext(SPTargetObject libraryOrFolderOrDocumentSet)
        {
            return GetContext(s_currentAddFileContext, libraryOrFolderOrDocumentSet, (targetObject) => new AddFileContext(targetObject));
        }

        internal static AddFolderContext GetAddFolderContext(SPTargetObject libraryOrFolder)
        {
            return GetContext(s_currentAddFolderContext, libraryOrFolder, (targetObject) => new AddFolderContext(targetObject));
        }

        private static T GetContext<T>(this SerialDisposable current, SPTargetObject targetObject, Func<SPTargetObject, T> contextFactory) where T : ActionContext
        {
            var existingContext = current.Disposable as T;
            // Reuse needs three things: a context of the requested type, the same parent object
            // compared with ==, and an Age below the limit. Otherwise the factory builds a new
            // context.
            if (existingContext != null && existingContext.ParentTargetObject == targetObject && existingContext.Age < s_contextMaxAge)
            {
                return existingContext;
            }
            existingContext = contextFactory(targetObject);
            // Assigning here disposes the context previously held in this slot, so a caller still
            // holding the old one must not use it.
            current.Disposable = existingContext;

            return existingContext;
        }

        internal static void Clear()
        {
            s_currentAddFileContext.Disposable = null;
            s_currentAddFolderContext.Disposable = null;
        }
    }
}

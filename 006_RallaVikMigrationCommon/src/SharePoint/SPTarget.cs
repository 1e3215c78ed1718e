using System;
using System.Activities;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RallaVik.Migration.Common.Model;
using RallaVik.Migration.Common.SharePoint.Provisioning;
using RallaVik.Migration.Common.SharePoint.Provisioning.Actions;
using RallaVik.Migration.Common.SharePoint.Utilities;
using RallaVik.Migration.Common.Utilities;

namespace RallaVik.Migration.Common.SharePoint
{
    /// <summary>
    /// The SharePoint destination of a package. Each source item runs through the package's
    /// workflow, which describes what to provision for it; the object is then created under the
    /// target object of the item's parent (or the destination path), and remembered for the
    /// item's children.
    /// </summary>
    public class SPTarget : IMigrationTarget
    {
        private readonly Package _package;
        private readonly ConcurrentDictionary<string, SPTargetObject> _targetObjectMap =
            new ConcurrentDictionary<string, SPTargetObject>(StringComparer.OrdinalIgnoreCase);

        public SPTarget(Package package)
        {
            _package = package;
            Settings = MigrationSettings.FromPackage(package);
        }

        public string RootPath => _package.DestinationPath.TrimEnd('/');

        public string TokenCachePath => MigrationUtility.EnsureDirectory("TokenCache");

        public MigrationSettings Settings { get; }

        /// <summary>
        /// Throws when the package sets a path limit and the decoded URL is longer.
        /// </summary>
        public void ValidateDestinationPathLength(string decodedUrl)
        {
            if (_package.FileFolderPathLimit.HasValue && decodedUrl.Length > _package.FileFolderPathLimit.Value)
            {
                throw new MigrationException($"The destination path '{decodedUrl}' is longer than {_package.FileFolderPathLimit.Value} characters.");
            }
        }

        public void ImportState(IMigrationTargetState state)
        {
            if (state is SPTargetState targetState)
            {
                _targetObjectMap.TryAddToTargetObjectMap(targetState.SourcePath, targetState.TargetObject);
            }
        }

        public async Task<MigrationActivityResult> MigrateItemAsync(ISourceItem item, CancellationToken cancellationToken)
        {
            var activity = new MigrationActivity(item);
            var result = new MigrationActivityResult
            {
                Activity = activity,
                SourceName = item.Name,
                SourcePath = item.Path,
                IsFile = item.IsFile,
                Size = item.IsFile ? item.Size : 0
            };

            try
            {
                activity.ProvisionObject = await Task.Run(() => RunWorkflow(item), cancellationToken);
                if (activity.ProvisionObject == null)
                {
                    result.Message = "The workflow provisions nothing for this item.";
                    return result;
                }

                await ProvisionAsync(activity, result, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                result.IsError = true;
                result.ErrorMessage = ex.Message;
                result.Exception = ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// Runs the package's workflow with the target, the source item and an in/out provision
        /// object, its arguments found by type as the activities find them; gives the provision
        /// object that the workflow set.
        /// </summary>
        private IProvisionObject RunWorkflow(ISourceItem item)
        {
            var workflow = Settings.WorkflowActivity;
            if (workflow == null)
            {
                throw new MigrationException("The package has no workflow.");
            }

            // Found by a loop: a lambda over the workflow types would put them into the class's
            // shared lambda cache, which the other members load too.
            string targetName = null, sourceItemName = null, provisionObjectName = null;
            foreach (var property in (IEnumerable<DynamicActivityProperty>)(workflow as DynamicActivity)?.Properties ?? Enumerable.Empty<DynamicActivityProperty>())
            {
                var type = typeof(Argument).IsAssignableFrom(property.Type) ? property.Type.GetGenericArguments()[0] : null;
                if (type == typeof(IMigrationTarget)) targetName = targetName ?? property.Name;
                if (type == typeof(ISourceItem)) sourceItemName = sourceItemName ?? property.Name;
                if (type == typeof(IProvisionObject)) provisionObjectName = provisionObjectName ?? property.Name;
            }

            var inputs = new Dictionary<string, object>
            {
                [targetName ?? throw new MigrationException("Workflow does not have an argument of type 'IMigrationTarget'")] = this,
                [sourceItemName ?? throw new MigrationException("Workflow does not have an argument of type 'ISourceItem'")] = item,
                [provisionObjectName ?? throw new MigrationException("Workflow does not have an argument of type 'IProvisionObject'")] = null
            };

            var outputs = WorkflowInvoker.Invoke(workflow, inputs);
            return outputs.TryGetValue(provisionObjectName, out var provisionObject) ? provisionObject as IProvisionObject : null;
        }

        /// <summary>
        /// Creates the activity's provision object under its parent target object and remembers
        /// the new object for the source item's children. A validate-only run stops at the target
        /// URL.
        /// </summary>
        public async Task ProvisionAsync(MigrationActivity activity, MigrationActivityResult result, CancellationToken cancellationToken)
        {
            var provisionObject = activity.ProvisionObject;
            result.TargetName = provisionObject.Name;
            result.IsMiverenActivity = provisionObject is ProvisionMiverenObject ||
                provisionObject.LinkedActions.Any(a => a is MiverenAddToSiteCollectionAction);

            var targetUrl = GetTargetUrl(activity);
            result.TargetPath = targetUrl;
            if (Settings.ValidateOnly)
            {
                result.Message = "Validated.";
                return;
            }

            var parentTargetObject = GetParentTargetObject(activity, ref targetUrl);
            var provisionResult = await provisionObject.ProvisionAsync(this, parentTargetObject, cancellationToken);

            _targetObjectMap.TryAddToTargetObjectMap(activity.SourceItem.Path, provisionResult.TargetObject);
            _targetObjectMap.TryAddToTargetObjectMap(provisionResult.TargetObject.ObjectPath, provisionResult.TargetObject);
            // Provisioning may rename the object (an e-mail takes its standard file name).
            result.TargetName = provisionObject.Name;
            result.TargetPath = provisionResult.TargetObject.ObjectPath;
            result.IsMigrated = true;
            result.IsUploaded = provisionResult.IsUploaded;
        }

        /// <summary>
        /// The URL of the object the item goes into: the override path when set, else the target
        /// of the nearest parent item that has one (or the destination path). Parents in between
        /// that have no target keep their names in the URL unless the object may be reparented.
        /// </summary>
        public string GetTargetUrl(MigrationActivity activity)
        {
            var provisionObject = activity.ProvisionObject;
            if (!string.IsNullOrWhiteSpace(provisionObject?.DestinationServerRelativePathOverride))
            {
                return UrlUtility.MakeFullUrl(RootPath, provisionObject.DestinationServerRelativePathOverride);
            }

            var segments = new List<string>();
            var basePath = RootPath;
            for (var parent = activity.SourceItem.Parent; parent != null; parent = parent.Parent)
            {
                if (_targetObjectMap.TryGetValue(parent.Path.TrimEnd('/', '\\'), out var parentTargetObject))
                {
                    basePath = parentTargetObject.ObjectPath;
                    break;
                }

                if (parent.IsRoot)
                {
                    break;
                }

                if (provisionObject?.CanReparent != true)
                {
                    segments.Insert(0, parent.Name);
                }
            }

            return string.Join("/", new[] { basePath.TrimEnd('/') }.Concat(segments));
        }

        /// <summary>
        /// Resolves the target URL to its SharePoint object. When nothing is there and the object
        /// may be reparented, the nearest existing parent URL is taken, and targetUrl changes to it.
        /// </summary>
        public SPTargetObject GetParentTargetObject(MigrationActivity activity, ref string targetUrl)
        {
            for (var url = targetUrl; url != null; url = UrlUtility.GetParentUrl(url))
            {
                if (!_targetObjectMap.TryGetValue(url.TrimEnd('/'), out var targetObject))
                {
                    targetObject = SPObjectUtility.GetTargetObject(url);
                    if (!targetObject.IsEmptyObject())
                    {
                        _targetObjectMap.TryAddToTargetObjectMap(url, targetObject);
                    }
                }

                if (!targetObject.IsEmptyObject())
                {
                    targetUrl = url;
                    return targetObject;
                }

                if (activity.ProvisionObject?.CanReparent != true)
                {
                    break;
                }
            }

            throw new MigrationException($"The target '{targetUrl}' does not exist.");
        }
    }
}

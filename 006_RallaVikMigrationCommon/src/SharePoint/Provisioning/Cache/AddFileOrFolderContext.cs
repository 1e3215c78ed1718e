/*
 * Shared base for the file and folder contexts. It holds the parent web, folder and library, the
 * names of text fields, and a per-context cache of content types keyed by name. ApplyProperties is
 * the common last step: it optionally copies created and modified dates, trims text values, writes
 * the properties, updates the item and sends the query.
 */
using RallaVik.Migration.Common.SharePoint.Client;
using Microsoft.SharePoint.Client;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace RallaVik.Migration.Common.SharePoint.Provisioning.Cache
{
    internal abstract partial class AddFileOrFolderContext : ActionContext
    {
        /// <summary>
        /// Caches lookups by content type name. A null lookup result is stored as well, so later
        /// calls for that name throw in LoadContentType without querying again.
        /// </summary>
        private readonly ConcurrentDictionary<string, ContentType> _contentTypes;

        internal Web ParentWeb { get; }
        internal Folder ParentFolder { get; }
        internal List ParentLibrary { get; }
        internal HashSet<string> TextFieldInternalNames { get; }

        protected void ApplyProperties(SPTarget target, ListItem listItem, IProvisionListItem provisionObject, IEnumerable<ItemProperty> properties)
        {
            if (target.Settings.MaintainCreatedModified)
            {
                // DateTime.MinValue marks an unset date, which is not written.
                if (provisionObject.Created != DateTime.MinValue)
                    listItem["Created"] = provisionObject.Created;
                if (provisionObject.Modified != DateTime.MinValue)
                    listItem["Modified"] = provisionObject.Modified;
            }

            if (target.Settings.TrimTextFieldValues)
            {
                TrimTextFieldProperties(properties);
            }

            listItem.SetProperties(properties, ParentLibrary);
            UpdateItem(listItem);

            Context.ExecuteQueryRetry();
        }

        private void TrimTextFieldProperties(IEnumerable<ItemProperty> properties)
        {
            // Field names match ignoring case. Values longer than 255 characters keep only their
            // first 255; for example, a 300-character value loses its last 45. The ItemProperty
            // objects are changed in place.
            var textFieldProperties = properties.Where(prop => TextFieldInternalNames.Contains(prop.Name, StringComparer.OrdinalIgnoreCase));
            foreach (var prop in textFieldProperties)
            {
                if (prop.Value != null)
                {
                    var propValue = prop.Value.ToString();
                    if (propValue.Length > 255)
                    {
                        prop.Value = propValue.Substring(0, 255);
                    }
                }
            }
        }
        private void UpdateItem(ListItem listItem)
        {
            // When supported, UpdateOverwriteVersion saves into the current version; otherwise a
            // plain Update is queued.
            if (this.SupportsOverwriteVersion())
            {
                listItem.UpdateOverwriteVersion();
            }
            else
            {
                listItem.Update();
            }
        }

        protected ContentType LoadContentType(string contentTypeName)
        {
            var contentType = this.GetContentTypeByName(contentTypeName);
            if (contentType == null)
            {
                throw new ArgumentException("Unable to load content type '" + contentTypeName + "'");
            }

            return contentType;
        }

        private ContentType GetContentTypeByName(string contentTypeName)
        {
            return _contentTypes.GetOrAdd(contentTypeName, key => ParentLibrary.GetContentTypeByName(contentTypeName));
        }
    }
}

/*
 * Uploads one source item as a file into the cached parent folder, library or document set, then
 * sets its content type and properties. ProvisionFileAsync builds the property list and the
 * cleaned target name, checks the path length and may return an existing file untouched. Otherwise
 * ProvisionFileInternalAsync chooses between update-if-newer, copy-name and plain upload, calls
 * UploadFile, then loads the item, optionally checks it out, applies properties and publishes. The
 * returned flag is true only when an upload happened.
 */
using RallaVik.Migration.Common.SharePoint.Client;
using RallaVik.Migration.Common.SharePoint.Utilities;
using RallaVik.Migration.Common.Utilities;
using Microsoft.SharePoint.Client;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using File = Microsoft.SharePoint.Client.File;

namespace RallaVik.Migration.Common.SharePoint.Provisioning.Cache
{
    internal class AddFileContext : AddFileOrFolderContext
    {
        internal AddFileContext(SPTargetObject libraryOrFolderOrDocumentSet)
            : base (libraryOrFolderOrDocumentSet)
        {
        }

        internal async Task<(File targetFile, bool isNewOrChanged)> ProvisionFileAsync(SPTarget target, IProvisionFile provisionFileObject)
        {
            var provisionProperties = new List<ItemProperty>();
            var emailData = provisionFileObject.SourceItem.GetEmailData();

            // SetProperties can rename provisionFileObject for emails, so it must run before the
            // target file name is computed below.
            SetProperties(provisionFileObject, provisionProperties, emailData, target.Settings.StandardizeMessageFileNames);

            // With trimming on, invalid file-name characters are removed first and invalid URL
            // characters second.
            var targetFileName = target.Settings.TrimInvalidFileFolderCharacters
                ? PnP.Framework.Utilities.UrlUtility.StripInvalidUrlChars(PathUtility.StripInvalidFileNameChars(provisionFileObject.Name))
                : provisionFileObject.Name;
            // The decoded path only feeds the length check; the upload itself uses targetFileName.
            var decodedUrl = PathUtility.StripInvalidPathChars(UrlUtility.DecodeUrl($"{ParentTargetObject.ObjectPath.Trim('/')}/{targetFileName}")).TrimEnd('/');
            target.ValidateDestinationPathLength(decodedUrl);

            // Existing-file shortcut. When neither copy mode nor update-if-newer is set, or the
            // item is an email, an existing file with the same name is returned with false. For
            // example, an email whose target name already exists is never re-uploaded, whatever
            // the settings.
            if ((!target.Settings.FileExistsCreateCopy && 
                !target.Settings.FileExistsUpdateNewerSource) ||
                provisionFileObject.SourceItem.IsEmail())
            {
                // File copy context by default provisions a new copy of files, 
                // This optimization checks if the file exists and reduces provision time
                var existingFile = ParentFolder.GetFileIfExists(targetFileName);
                if (existingFile != null)
                {
                    var targetFile = existingFile;
                    // Loads the item's Id and UniqueId so callers can read them from the returned
                    // file.
                    LoadListItem(targetFile);
                    return (targetFile, false);
                }
            }

            return await ProvisionFileInternalAsync(target, provisionFileObject, provisionProperties, emailData, targetFileName);
        }

        private static void SetProperties(IProvisionFile provisionFileObject, List<ItemProperty> provisionProperties, (bool isEmail, Stream emailStream, string emailFileName, List<ItemProperty> emailProperties) emailData, bool standardizeMessageFileNames)
        {
            // Email items take the email-derived properties and name; all other items take the
            // source file's original properties instead.
            if (emailData.isEmail)
            {
                provisionProperties.AddRange(emailData.emailProperties);

                if (standardizeMessageFileNames)
                {
                    // use the standard naming convention for email attachments
                    provisionFileObject.Name = emailData.emailFileName;
                }
                else
                {
                    // convert .msg to .eml (source email files will always have .msg extension)
                    var provisionObjectExtension = Path.GetExtension(provisionFileObject.Name);
                    var emailExtension = Path.GetExtension(emailData.emailFileName);
                    // Extensions are compared ignoring case, so ".MSG" against ".msg" causes no
                    // rename. For example, "Report.msg" with an email file name ending in ".eml"
                    // becomes "Report.eml".
                    if (!string.Equals(provisionObjectExtension, emailExtension, StringComparison.OrdinalIgnoreCase))
                        provisionFileObject.Name = Path.ChangeExtension(provisionFileObject.Name, emailExtension);
                }
            }
            else
            {
                var originalFileProperties = provisionFileObject.SourceItem.GetOriginalFileProperties();
                provisionProperties.AddRange(originalFileProperties);
            }

            // The object's own properties are appended after the email or original-file ones.
            provisionProperties.AddRange(provisionFileObject.Properties);
        }

        private async Task<(File targetFile, bool isNewOrChanged)> ProvisionFileInternalAsync(SPTarget target, IProvisionFile provisionFileObject, List<ItemProperty> provisionProperties, (bool isEmail, Stream emailStream, string emailFileName, List<ItemProperty> emailProperties) emailData, string targetFileName)
        {
            File targetFile = null;
            // Resolving the content type first means an unknown name throws ArgumentException
            // before anything is uploaded.
            ContentType provisionContentType = this.LoadContentType(provisionFileObject.ContentType);

            // Only in update-if-newer mode, and only for non-email items, is the existing file
            // fetched, so that UploadFile can compare timestamps.
            if (target.Settings.FileExistsUpdateNewerSource && !provisionFileObject.SourceItem.IsEmail())
            {
                var existingFile = ParentFolder.GetFileIfExists(targetFileName);
                if (existingFile != null)
                {
                    targetFile = existingFile;
                    this.LoadListItem(targetFile);
                }
            }

            // Copy naming applies only when update-if-newer is off and the item is not an email.
            if (target.Settings.FileExistsCreateCopy &&
                !target.Settings.FileExistsUpdateNewerSource &&
                !provisionFileObject.SourceItem.IsEmail())
            {
                // When creating copies we want to generate a file name that is not in use yet.
                // We need to use the new file name for the upload method, we cannot overwrite and then fix the file name afterwards
                // Fixing the file name can trigger other side effects in case the file is a special document that requires renaming in other places (e.g. form templates)
                targetFileName = ParentFolder.GetCopyFileName(targetFileName);
            }

            // A false result means the existing file is not older than the source, so neither
            // properties nor publishing are touched.
            if (!this.UploadFile(provisionFileObject.SourceItem, ref targetFile, emailData, targetFileName, target.Settings.FileExistsUpdateNewerSource))
                return (targetFile, false);

            var fileItem = targetFile.ListItemAllFields;
            Context.Load(fileItem, x => x.Id, x => x.FieldValuesAsText, x => x["UniqueId"]);
            // Check-out is used only when the library does not force checkout and the context
            // cannot overwrite versions directly. The later OverwriteCheckIn then folds the
            // property changes into the current version.
            var performOverwriteVersion = !this.ParentLibrary.ForceCheckout && !this.SupportsOverwriteVersion();
            if (performOverwriteVersion)
            {
                targetFile.CheckOut();
            }

            // A single round trip loads the item fields and sends the check-out together.
            await Context.ExecuteQueryRetryAsync();

            // ContentTypeId is set before ApplyProperties, which updates the item and executes the
            // query, so both are saved together.
            fileItem["ContentTypeId"] = provisionContentType.Id;
            this.ApplyProperties(target, fileItem, provisionFileObject, provisionProperties);

            if (performOverwriteVersion)
            {
                targetFile.CheckIn(string.Empty, CheckinType.OverwriteCheckIn);
            }

            await targetFile.PublishFileToLevelAsync(FileLevel.Published);

            return (targetFile, true);
        }

        private bool UploadFile(ISourceItem sourceItem, ref File targetFile, (bool isEmail, Stream emailStream, string emailFileName, List<ItemProperty> emailProperties) emailData, string targetFileName, bool fileExistsUpdateNewerSource)
        {
            // The email stream, when present, replaces the source data; the using block disposes
            // whichever stream is used.
            using (var fileStream = emailData.emailStream ?? sourceItem.GetData())
            {
                if (targetFile != null && targetFile.Exists && fileExistsUpdateNewerSource)
                {
                    // Upload with overwrite happens only when the target's last-modified time is
                    // strictly earlier than the source's UTC modified time, with TrimMilliseconds
                    // applied to both. Equal or later targets return false.
                    if (DateTimeUtility.TrimMilliseconds(targetFile.TimeLastModified) < DateTimeUtility.TrimMilliseconds(sourceItem.Modified.ToUniversalTime()))
                        targetFile = ParentFolder.UploadFile(targetFileName, fileStream, true);
                    else
                        return false; // no update required
                }
                else
                {
                    // Plain upload without overwrite; in copy mode the name was already replaced
                    // with an unused one.
                    targetFile = ParentFolder.UploadFile(targetFileName, fileStream, false);
                }
                
            }

            return true;
        }

        /// <summary>
        /// Synchronous load used by the existing-file paths; it fetches only Id and UniqueId.
        /// </summary>
        internal void LoadListItem(File file)
        {
            var fileItem = file.ListItemAllFields;
            Context.Load(fileItem, x => x.Id, x => x["UniqueId"]);
            Context.ExecuteQueryRetry();
        }
    }
}

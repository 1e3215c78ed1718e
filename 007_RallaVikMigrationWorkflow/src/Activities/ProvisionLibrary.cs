/*
 * Builds a library provisioning object from the current source item and this activity's arguments,
 * then returns it through the ProvisionObject output so later workflow steps can act on it.
 * Nothing is created on the target here. The source item, Name, CanReparent and ProvisionObject
 * arguments are declared on ProvisionCodeActivity, which this class extends.
 */
using System;
using System.Activities;
using System.ComponentModel;
using RallaVik.Migration.Workflow.Activities.v1;
using RallaVik.Migration.Common.SharePoint.Provisioning;
using LibraryProvisionObject = RallaVik.Migration.Common.SharePoint.Provisioning.ProvisionLibrary;

namespace RallaVik.Migration.Workflow.Activities
{
    [Obsolete]
    public class ProvisionLibrary : ProvisionCodeActivity
    {
        protected const string LibraryCategory = "Library";

        [DefaultValue(null)]
        [Category(LibraryCategory)]
        public InArgument<string> Title { get; set; }

        [DefaultValue(null)]
        [Category(LibraryCategory)]
        public InArgument<string> Description { get; set; }

        [DefaultValue(null)]
        [Category(LibraryCategory)]
        public InArgument<string> TemplateName { get; set; }

        [DefaultValue(false)]
        [Category(LibraryCategory)]
        public bool ShowOnQuickLaunch { get; set; }

        [DefaultValue(false)]
        [Category(LibraryCategory)]
        public bool EnableVersioning { get; set; }

        [DefaultValue(false)]
        [Category(LibraryCategory)]
        public bool EnableMinorVersions { get; set; }

        /// <summary>
        /// Every argument is read first. The object is then built from the source item's name, and
        /// the arguments are layered onto it in a fixed order.
        /// </summary>
        protected override void Execute(CodeActivityContext context)
        {
            var sourceItem = SourceItem.Get(context);

            var name = Name.Get(context);
            var title = Title.Get(context);
            var description = Description.Get(context);
            var templateName = TemplateName.Get(context);

            var library = new LibraryProvisionObject(sourceItem.Name, null);

            // A null, empty or whitespace-only argument keeps the value the new object already
            // holds. For example, Title "   " leaves library.Title unchanged, while Title "Docs"
            // replaces it. Name, Title, Description and TemplateName all follow this rule.
            library.Name = string.IsNullOrWhiteSpace(name) ? library.Name : name;
            library.Title = string.IsNullOrWhiteSpace(title) ? library.Title : title;
            library.Description = string.IsNullOrWhiteSpace(description) ? library.Description : description;
            library.TemplateName = string.IsNullOrWhiteSpace(templateName) ? library.TemplateName : templateName;
            // The boolean settings are copied as they are, so an unset flag writes false and
            // replaces whatever the object held before.
            library.CanReparent = CanReparent;
            library.ShowOnQuickLaunch = ShowOnQuickLaunch;
            library.EnableVersioning = EnableVersioning;
            library.EnableMinorVersions = EnableMinorVersions;

            // This output is the only result of the activity, so a caller that does not bind
            // ProvisionObject gets nothing from it.
            ProvisionObject.Set(context, library);
        }
    }
}

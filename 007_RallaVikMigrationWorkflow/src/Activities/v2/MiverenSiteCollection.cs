/*
 * Creates a MIVEREN site collection provisioning object for the current source item. It fills in
 * the title, template, time zone, language, storage quota, administrators and hub site from the
 * arguments. The object is published as the workflow's provision object before ProvisionActivity
 * runs any child activities, so nested linked-action activities attach to this site collection.
 * The package and option keys have their own defaults here.
 */
using System.Activities;
using System.ComponentModel;
using RallaVik.Migration.Common.MIVEREN;
using RallaVik.Migration.Common.SharePoint.Provisioning;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    public class MiverenSiteCollection : MiverenMigrationActivity
    {
        protected const string SiteCollectionCategory = "Site Collection";

        [DefaultValue(null)]
        [Category(SiteCollectionCategory)]
        public InArgument<string> Title { get; set; }

        /// <summary>
        /// LanguageId, TemplateName, StorageInGigabytes and TimezoneId are required arguments with
        /// defaults. An unbound activity therefore still supplies a value for each.
        /// </summary>
        [RequiredArgument]
        [Category(SiteCollectionCategory)]
        public InArgument<uint> LanguageId { get; set; } = 1033;

        [DefaultValue(null)]
        [Category(SiteCollectionCategory)]
        public InArgument<string> HubSite { get; set; }

        [RequiredArgument]
        [Category(SiteCollectionCategory)]
        public InArgument<string> TemplateName { get; set; } = "STS#3";

        [RequiredArgument]
        [Category(SiteCollectionCategory)]
        public InArgument<uint> StorageInGigabytes { get; set; } = 1;

        [RequiredArgument]
        [Category(SiteCollectionCategory)]
        public InArgument<uint> TimezoneId { get; set; } = 2;

        [DefaultValue(null)]
        [Category(SiteCollectionCategory)]
        public InArgument<string> Administrators { get; set; }

        /// <summary>
        /// All arguments are read at execution time before the object is built from the source
        /// item's name and the two keys.
        /// </summary>
        protected override void Execute(MigrationActivityContext context)
        {
            var packageKey = PackageKey.Get(context.ActivityContext);
            var optionKey = OptionKey.Get(context.ActivityContext);
            var name = Name.Get(context.ActivityContext);
            var title = Title.Get(context.ActivityContext);
            var templateName = TemplateName.Get(context.ActivityContext);
            var timeZoneId = TimezoneId.Get(context.ActivityContext);
            var languageId = LanguageId.Get(context.ActivityContext);
            var storageInGigabytes = StorageInGigabytes.Get(context.ActivityContext);
            var admins = Administrators.Get(context.ActivityContext);
            var hubsite = HubSite.Get(context.ActivityContext);

            var siteCollection = new ProvisionMiverenSiteCollection(context.SourceItem.Name, packageKey, optionKey);

            // Only Name and Title fall back to the object's existing value when blank.
            siteCollection.Name = string.IsNullOrWhiteSpace(name) ? siteCollection.Name : name;
            siteCollection.Title = string.IsNullOrWhiteSpace(title) ? siteCollection.Title : title;
            // The remaining settings are copied as they are, including null. An unbound
            // Administrators or HubSite therefore writes null onto the object.
            siteCollection.TemplateName = templateName;
            siteCollection.TimezoneId = timeZoneId;
            siteCollection.LanguageId = languageId;
            siteCollection.StorageInGigabytes = storageInGigabytes;
            siteCollection.Administrators = admins;
            siteCollection.HubSite = hubsite;

            // The object is published before base.Execute so that children see this site
            // collection.
            context.ProvisionObject = siteCollection;

            base.Execute(context);
        }

        /// <inheritdoc />
        public override InArgument<string> PackageKey { get; set; } = "MV";

        /// <inheritdoc />
        public override InArgument<string> OptionKey { get; set; } = "MV_Create_SiteCollection";
    }
}

// Stand-in for the CSOM Web, WebInformation, Site, User and WebCollection
// (Microsoft.SharePoint.Client), over the on-disk tenant of StubStore.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client
{
    public partial class Web : ClientObject
    {
        internal Web(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        internal override string MetaFile => Path.Combine(Locate(), StubStore.WebFile);

        public Guid Id => Get<Guid>("Id");
        public string Title { get => Get<string>("Title"); set => Set("Title", value); }
        public string Description { get => Get<string>("Description"); set => Set("Description", value); }
        public string Url => Context.UrlOf(Locate());
        public string ServerRelativeUrl => Context.ServerRelativeOf(Locate());

        /// <summary>What the web above this one holds, or null for the root web of a site collection.</summary>
        public WebInformation ParentWeb
        {
            get
            {
                var dir = Locate();
                if (System.IO.File.Exists(Path.Combine(dir, StubStore.SiteFile))) return null;
                var parent = StubStore.FindUp(Path.GetDirectoryName(dir), Context.HostDir, StubStore.WebFile);
                return parent == null ? null : new WebInformation(Context, () => parent);
            }
        }

        public ListCollection Lists => new ListCollection(Context, Locate);
        public WebCollection Webs => new WebCollection(Context, Locate);
        public User CurrentUser => new User(Context);

        public void Update() => QueueUpdate();

        public Folder GetFolderByServerRelativeUrl(string serverRelativeUrl)
        {
            var dir = Context.DirOfServerRelative(serverRelativeUrl);
            return new Folder(Context, () => Directory.Exists(dir) ? dir
                : throw new ServerException($"File Not Found. '{serverRelativeUrl}'", "System.IO.FileNotFoundException"));
        }

        public Folder GetFolderByServerRelativePath(ResourcePath serverRelativePath) =>
            GetFolderByServerRelativeUrl(serverRelativePath.DecodedUrl);

        public File GetFileByServerRelativeUrl(string serverRelativeUrl) =>
            new File(Context, Context.DirOfServerRelative(serverRelativeUrl));

        public File GetFileByServerRelativePath(ResourcePath serverRelativePath) =>
            GetFileByServerRelativeUrl(serverRelativePath.DecodedUrl);
    }

    /// <summary>A web as another web tells of it: its id and server-relative URL, no full URL.</summary>
    public partial class WebInformation : ClientObject
    {
        internal WebInformation(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        internal override string MetaFile => Path.Combine(Locate(), StubStore.WebFile);

        public Guid Id => Get<Guid>("Id");
        public string ServerRelativeUrl => Context.ServerRelativeOf(Locate());
    }

    public partial class WebCollection : ClientObjectCollection<Web>
    {
        internal WebCollection(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        internal override IEnumerable<Web> Items() => Directory.GetDirectories(Locate())
            .Where(d => System.IO.File.Exists(Path.Combine(d, StubStore.WebFile)) && !System.IO.File.Exists(Path.Combine(d, StubStore.SiteFile)))
            .Select(d => new Web(Context, () => d));

        public Web Add(WebCreationInformation parameters)
        {
            var parentLocate = Locate;
            string Dir() => Path.Combine(parentLocate(), parameters.Url);
            Context.Enqueue(() =>
            {
                if (System.IO.File.Exists(Path.Combine(Dir(), StubStore.WebFile)))
                    throw new ServerException($"The Web site address \"{Context.ServerRelativeOf(Dir())}\" is already in use.");
                // Only the URL, title, description, template and language reach the stored web,
                // and UseSamePermissionsAsParentSite is ignored; CSOM gives the new web its own
                // unique permissions when that flag is false.
                StubStore.CreateWeb(Dir(), parameters.Title, parameters.Description, parameters.WebTemplate, parameters.Language);
            });
            return new Web(Context, Dir);
        }
    }

    public partial class WebCreationInformation
    {
        public string Url { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string WebTemplate { get; set; }
        public int Language { get; set; }
        public bool UseSamePermissionsAsParentSite { get; set; }
    }

    public partial class Site : ClientObject
    {
        internal Site(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        internal override string MetaFile => Path.Combine(Locate(), StubStore.SiteFile);

        public Guid Id => Get<Guid>("Id");
        public string Url => Context.UrlOf(Locate());
        public Web RootWeb => new Web(Context, Locate);

        /// <summary>The site id of the hub that this site collection is joined to, or empty.</summary>
        public Guid HubSiteId => Get<Guid>("HubSiteId");

        public void JoinHubSite(Guid hubSiteId)
        {
            Set("HubSiteId", hubSiteId);
            QueueUpdate();
        }
    }

    /// <summary>The signed-in user, kept in the tenant folder (by default the local account).</summary>
    public partial class User : ClientObject
    {
        internal User(ClientRuntimeContext context) : base(context, () => StubStore.Root) { }

        internal override XElement Element
        {
            get
            {
                var user = StubStore.Load(MetaFile);
                if (user == null)
                {
                    // With no _user.xml yet, the user is made from the local machine account with
                    // a Windows claims prefix, id 1 and an empty email, unlike SharePoint, which
                    // gives the account that signed in.
                    var account = $"{Environment.UserDomainName}\\{Environment.UserName}".ToLowerInvariant();
                    user = new XElement("user", new XAttribute("Id", 1), new XAttribute("LoginName", "i:0#.w|" + account),
                        new XAttribute("Title", Environment.UserName), new XAttribute("Email", ""));
                    StubStore.Save(user, MetaFile);
                }
                return user;
            }
        }

        internal override string MetaFile => Path.Combine(StubStore.Root, "_user.xml");

        public string LoginName => Get<string>("LoginName");
    }
}

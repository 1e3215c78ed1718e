// Stand-in for SharePoint itself behind CSOM (Microsoft.SharePoint.Client): the tenant lives in a
// folder named by SHAREPOINT_STUB_ROOT. A host is a folder "<host>_<port>", a URL path maps to
// sub-folders; a web folder holds _web.xml (and _site.xml at a site collection root), a list's
// root folder holds _list.xml (fields and content types inside), a folder in a list holds
// _item.xml and the files of a folder keep their item in _items/<name>.xml beside the bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client
{
    /// <summary>
    /// The on-disk tenant behind the CSOM stand-in; also used by the loopback server and by tests to
    /// lay down a site collection.
    /// </summary>
    public static class StubStore
    {
        internal const string WebFile = "_web.xml", SiteFile = "_site.xml", ListFile = "_list.xml", ItemFile = "_item.xml", ItemsDir = "_items";

        public static string Root =>
            Environment.GetEnvironmentVariable("SHAREPOINT_STUB_ROOT") ?? Path.Combine(Path.GetTempPath(), "sharepoint-stub");

        public static string HostDir(Uri uri) => Path.Combine(Root, (uri.Host + "_" + uri.Port).ToLowerInvariant());

        public static string DirOf(Uri uri)
        {
            var dir = HostDir(uri);
            foreach (var segment in uri.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                dir = Path.Combine(dir, Uri.UnescapeDataString(segment));
            return dir;
        }

        /// <summary>The folder of the web that holds the URL (the nearest web at or above it), or null.</summary>
        public static string WebDirOf(string url) => FindUp(DirOf(new Uri(url)), HostDir(new Uri(url)), WebFile);

        /// <summary>The absolute URL of the web that holds the URL, or null.</summary>
        public static string WebUrlOf(string url)
        {
            var uri = new Uri(url);
            var dir = WebDirOf(url);
            return dir == null ? null : AbsoluteUrl(uri.GetLeftPart(UriPartial.Authority), ServerRelative(dir, HostDir(uri)));
        }

        /// <summary>The tenant id of the URL's host, made once and kept.</summary>
        public static Guid TenantId(string url)
        {
            var file = Path.Combine(HostDir(new Uri(url)), "_tenant.xml");
            var tenant = Load(file);
            if (tenant == null)
            {
                tenant = new XElement("tenant", new XAttribute("Id", Guid.NewGuid()));
                Save(tenant, file);
            }
            return (Guid)tenant.Attribute("Id");
        }

        /// <summary>Creates the site collection at the URL unless it exists (the tenant admin's part).</summary>
        public static void EnsureSiteCollection(string url, string title, string template = "STS#3", int language = 1033)
        {
            var dir = DirOf(new Uri(url));
            if (System.IO.File.Exists(Path.Combine(dir, SiteFile))) return;
            CreateWeb(dir, title, "", template, language);
            Save(new XElement("site", new XAttribute("Id", Guid.NewGuid())), Path.Combine(dir, SiteFile));
        }

        internal static void CreateWeb(string dir, string title, string description, string template, int language)
        {
            Save(new XElement("web", new XAttribute("Id", Guid.NewGuid()), new XAttribute("Title", title ?? ""),
                new XAttribute("Description", description ?? ""), new XAttribute("WebTemplate", template ?? "STS#3"),
                new XAttribute("Language", language)), Path.Combine(dir, WebFile));
        }

        internal static string FindUp(string dir, string hostDir, string marker)
        {
            for (var d = dir; d != null && d.Length >= hostDir.Length; d = Path.GetDirectoryName(d))
            {
                if (System.IO.File.Exists(Path.Combine(d, marker))) return d;
                if (d == hostDir) break;
            }
            return null;
        }

        /// <summary>The list folder that holds the path, not looking above the web.</summary>
        internal static string ListDirOf(string path)
        {
            for (var d = path; d != null; d = Path.GetDirectoryName(d))
            {
                if (System.IO.File.Exists(Path.Combine(d, ListFile))) return d;
                if (System.IO.File.Exists(Path.Combine(d, WebFile))) return null;
            }
            return null;
        }

        internal static string ServerRelative(string dir, string hostDir) =>
            "/" + dir.Substring(hostDir.Length).Replace(Path.DirectorySeparatorChar, '/').Trim('/');

        internal static string AbsoluteUrl(string authority, string serverRelative) =>
            authority + (serverRelative == "/" ? "" : serverRelative);

        internal static bool IsMeta(string name) => name.StartsWith("_", StringComparison.Ordinal) &&
            (name == WebFile || name == SiteFile || name == ListFile || name == ItemFile || name == ItemsDir || name == "_tenant.xml");

        internal static XElement Load(string file) => System.IO.File.Exists(file) ? XElement.Load(file) : null;

        internal static void Save(XElement element, string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            element.Save(file);
        }

        internal static IEnumerable<string> ListDirs(string webDir)
        {
            var candidates = Directory.GetDirectories(webDir).AsEnumerable();
            var lists = Path.Combine(webDir, "Lists");
            if (Directory.Exists(lists)) candidates = candidates.Concat(Directory.GetDirectories(lists));
            return candidates.Where(d => System.IO.File.Exists(Path.Combine(d, ListFile)));
        }

        internal static string ItemFileOf(string path) => Directory.Exists(path)
            ? Path.Combine(path, ItemFile)
            : Path.Combine(Path.GetDirectoryName(path), ItemsDir, Path.GetFileName(path) + ".xml");

        /// <summary>A new item of the list, with the field defaults of the list.</summary>
        internal static XElement NewItem(string listDir, string contentTypeId)
        {
            var listFile = Path.Combine(listDir, ListFile);
            var list = Load(listFile);
            var id = (int)list.Attribute("NextId");
            list.SetAttributeValue("NextId", id + 1);
            Save(list, listFile);
            var item = new XElement("item");
            SetValue(item, "ID", id);
            SetValue(item, "UniqueId", Guid.NewGuid());
            SetValue(item, "ContentTypeId", contentTypeId);
            SetValue(item, "Created", DateTime.UtcNow);
            SetValue(item, "Modified", DateTime.UtcNow);
            foreach (var field in list.Elements("field").Where(f => !string.IsNullOrEmpty((string)f.Attribute("DefaultValue"))))
                SetValue(item, (string)field.Attribute("InternalName"), (string)field.Attribute("DefaultValue"));
            return item;
        }

        internal static string ContentTypeIdOf(string listDir, string prefix) =>
            (string)Load(Path.Combine(listDir, ListFile)).Elements("contentType")
                .FirstOrDefault(c => ((string)c.Attribute("Id")).StartsWith(prefix, StringComparison.OrdinalIgnoreCase))?.Attribute("Id") ?? prefix;

        internal static object GetValue(XElement item, string name)
        {
            var v = item.Elements("v").FirstOrDefault(x => (string)x.Attribute("n") == name);
            if (v == null) return null;
            switch ((string)v.Attribute("t"))
            {
                case "Int32": return int.Parse(v.Value);
                case "Guid": return Guid.Parse(v.Value);
                case "DateTime": return DateTime.Parse(v.Value, null, System.Globalization.DateTimeStyles.RoundtripKind);
                case "Boolean": return bool.Parse(v.Value);
                case "Double": return double.Parse(v.Value, System.Globalization.CultureInfo.InvariantCulture);
                default: return v.Value;
            }
        }

        internal static void SetValue(XElement item, string name, object value)
        {
            item.Elements("v").Where(x => (string)x.Attribute("n") == name).Remove();
            if (value == null) return;
            string type, text;
            switch (value)
            {
                case int i: type = "Int32"; text = i.ToString(); break;
                case Guid g: type = "Guid"; text = g.ToString(); break;
                case DateTime d: type = "DateTime"; text = d.ToString("o"); break;
                case bool b: type = "Boolean"; text = b.ToString(); break;
                case double n: type = "Double"; text = n.ToString("R", System.Globalization.CultureInfo.InvariantCulture); break;
                default: type = "String"; text = value.ToString(); break;
            }
            item.Add(new XElement("v", new XAttribute("n", name), new XAttribute("t", type), text));
        }
    }
}

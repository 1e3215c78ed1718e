// Stand-in for a SharePoint server's REST and SOAP endpoints that the project calls itself
// (/_api/contextinfo, /_api/web, the /_vti_bin/client.svc bearer challenge, Webs.asmx
// GetObjectIdFromUrl, the site manager's /_api/SPSiteManager status and create) and for the
// Microsoft Graph calls on groups, teams and channels (under /v1.0/). It listens on 127.0.0.1 and answers from the tenant folder of the CSOM stand-in
// (SHAREPOINT_STUB_ROOT); Graph objects are kept as JSON files under <root>/_graph.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;
using System.Xml.Linq;
using Microsoft.SharePoint.Client;

namespace SharePointServer
{
    public sealed class SharePointServer : IDisposable
    {
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();
        private readonly HttpListener _listener = new HttpListener();

        public SharePointServer(int port)
        {
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8766;
            using (new SharePointServer(port))
            {
                Console.WriteLine($"SharePoint stand-in on http://127.0.0.1:{port}/ over {StubStore.Root}");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    Answer(context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    Write(context.Response, 500, "text/plain", ex.Message);
                }
            }
        }

        /// <summary>
        /// No Authorization header or form digest is read anywhere in this stub, unlike SharePoint
        /// and Graph, which refuse calls without valid credentials.
        /// </summary>
        private static void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            var path = request.Url.AbsolutePath;
            string web;
            if (path.StartsWith("/v1.0/", StringComparison.OrdinalIgnoreCase))
                Graph(request, response, path.Substring("/v1.0/".Length).Trim('/'));
            else if ((web = Before(request.Url, "/_vti_bin/client.svc")) != null)
            {
                // Every request under client.svc gets this 401 challenge, even one that carries a
                // valid bearer token; real SharePoint only challenges a request that is not
                // authenticated.
                response.AddHeader("WWW-Authenticate", $"Bearer realm=\"{StubStore.TenantId(web)}\",client_id=\"00000003-0000-0ff1-ce00-000000000000\"");
                Write(response, 401, "text/plain", "");
            }
            else if ((web = Before(request.Url, "/_api/contextinfo")) != null && request.HttpMethod == "POST")
            {
                var webUrl = StubStore.WebUrlOf(web);
                if (webUrl == null) { Write(response, 404, "text/plain", ""); return; }
                var siteDir = StubStore.FindUp(StubStore.WebDirOf(web), StubStore.HostDir(new Uri(web)), StubStore.SiteFile);
                // FormDigestValue is a fresh random value that nothing here checks later, and
                // LibraryVersion is a fixed value rather than the server's own build.
                var info = new Dictionary<string, object>
                {
                    { "__metadata", new Dictionary<string, object> { { "type", "SP.ContextWebInformation" } } },
                    { "FormDigestTimeoutSeconds", 1800 },
                    { "FormDigestValue", "0x" + Guid.NewGuid().ToString("N").ToUpperInvariant() + "," + DateTime.UtcNow.ToString("R") },
                    { "LibraryVersion", "16.0.14326.20450" },
                    { "SiteFullUrl", siteDir == null ? webUrl : StubStore.AbsoluteUrl(new Uri(web).GetLeftPart(UriPartial.Authority), StubStore.ServerRelative(siteDir, StubStore.HostDir(new Uri(web)))) },
                    { "WebFullUrl", webUrl }
                };
                Write(response, 200, "application/json;odata=verbose", Json.Serialize(new Dictionary<string, object> { { "d", new Dictionary<string, object> { { "GetContextWebInformation", info } } } }));
            }
            else if ((web = Before(request.Url, "/_api/web")) != null)
            {
                // Any path containing /_api/web, such as /_api/web/lists, is answered with the
                // same four web properties; SharePoint would serve the resource the path names,
                // and with many more properties.
                var dir = StubStore.DirOf(new Uri(web));
                var webXml = StubStore.Load(Path.Combine(dir, StubStore.WebFile));
                if (webXml == null) { Write(response, 404, "text/plain", ""); return; }
                var properties = new Dictionary<string, object>
                {
                    { "Id", (string)webXml.Attribute("Id") }, { "Title", (string)webXml.Attribute("Title") },
                    { "Url", web.TrimEnd('/') }, { "ServerRelativeUrl", StubStore.ServerRelative(dir, StubStore.HostDir(new Uri(web))) }
                };
                Write(response, 200, "application/json;odata=verbose", Json.Serialize(new Dictionary<string, object> { { "d", properties } }));
            }
            else if (Before(request.Url, "/_api/SPSiteManager/") != null)
                SiteManager(request, response);
            else if ((web = Before(request.Url, "/_vti_bin/Webs.asmx")) != null && request.HttpMethod == "POST")
                ObjectIdFromUrl(request, response);
            else
                Write(response, 404, "text/plain", "");
        }

        /// <summary>The absolute URL in front of the endpoint, or null when the path does not end with it.</summary>
        private static string Before(Uri url, string endpoint)
        {
            var index = url.AbsolutePath.IndexOf(endpoint, StringComparison.OrdinalIgnoreCase);
            return index < 0 ? null : url.GetLeftPart(UriPartial.Authority) + url.AbsolutePath.Substring(0, index);
        }

        /// <summary>
        /// SPSiteManager/status?url='...' and SPSiteManager/create (POST {request:{Url, Title, Lcid,
        /// WebTemplate, HubSiteUrl}}; the new site joins the hub): SiteStatus 2 is a ready site collection, 0 none.
        /// </summary>
        private static void SiteManager(HttpListenerRequest request, HttpListenerResponse response)
        {
            string url, operation;
            // SiteStatus only ever comes back as 0 or 2, because a create finishes before this
            // answer is sent; the 1 (provisioning) and 3 (error) that SharePoint can report never
            // appear.
            if (request.HttpMethod == "POST" && request.Url.AbsolutePath.EndsWith("/create", StringComparison.OrdinalIgnoreCase))
            {
                Dictionary<string, object> input;
                using (var reader = new StreamReader(request.InputStream))
                    input = (Dictionary<string, object>)Json.Deserialize<Dictionary<string, object>>(reader.ReadToEnd())["request"];
                url = (string)input["Url"];
                StubStore.EnsureSiteCollection(url, input["Title"] as string, input["WebTemplate"] as string ?? "STS#3",
                    input.TryGetValue("Lcid", out var lcid) ? Convert.ToInt32(lcid) : 1033);
                if (input.TryGetValue("HubSiteUrl", out var hub) && hub is string hubSiteUrl)
                    using (var context = new ClientContext(url))
                    {
                        context.Site.JoinHubSite(new ClientContext(hubSiteUrl).Site.Id);
                        context.ExecuteQuery();
                    }
                operation = "Create";
            }
            else
            {
                url = (request.QueryString["url"] ?? "").Trim('\'');
                operation = "Status";
            }
            var site = StubStore.Load(Path.Combine(StubStore.DirOf(new Uri(url)), StubStore.SiteFile));
            var status = new Dictionary<string, object>
            {
                { "SiteStatus", site == null ? 0 : 2 }, { "SiteUrl", site == null ? "" : url }, { "SiteId", (string)site?.Attribute("Id") ?? Guid.Empty.ToString() }
            };
            Write(response, 200, "application/json;odata=verbose", Json.Serialize(new Dictionary<string, object> { { "d", new Dictionary<string, object> { { operation, status } } } }));
        }

        /// <summary>
        /// Every POST to Webs.asmx is treated as GetObjectIdFromUrl, and the SOAPAction is never
        /// read, though the real service offers other operations.
        /// </summary>
        private static void ObjectIdFromUrl(HttpListenerRequest request, HttpListenerResponse response)
        {
            XNamespace sp = "http://schemas.microsoft.com/sharepoint/soap/";
            XElement body;
            using (var reader = new StreamReader(request.InputStream)) body = XElement.Parse(reader.ReadToEnd());
            var objectUrl = new Uri((string)body.Descendants(sp + "objectUrl").Single());
            var path = StubStore.DirOf(objectUrl);
            var isFolder = Directory.Exists(path);
            var isFile = System.IO.File.Exists(path) && !StubStore.IsMeta(Path.GetFileName(path));
            var objectId = new XElement(sp + "ObjectId", new XAttribute("IsFolder", isFolder), new XAttribute("IsFile", isFile));
            var listDir = StubStore.ListDirOf(isFolder ? path : Path.GetDirectoryName(path));
            if (listDir != null)
            {
                objectId.SetAttributeValue("ListId", (string)StubStore.Load(Path.Combine(listDir, StubStore.ListFile)).Attribute("Id"));
                var item = path == listDir ? null : StubStore.Load(StubStore.ItemFileOf(path));
                if (item != null) objectId.SetAttributeValue("ListItemId", StubStore.GetValue(item, "ID"));
            }
            Write(response, 200, "text/xml; charset=utf-8",
                Soap(new XElement(sp + "GetObjectIdFromUrlResponse", new XElement(sp + "GetObjectIdFromUrlResult", objectId))).ToString(SaveOptions.DisableFormatting));
        }

        private static XElement Soap(XElement content)
        {
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            return new XElement(soap + "Envelope", new XElement(soap + "Body", content));
        }

        /// <summary>
        /// Groups (POST, which also makes the group's site; GET by id or $filter), a group's team
        /// (PUT), teams (POST, GET) and their channels (POST, GET with $filter).
        /// </summary>
        private static void Graph(HttpListenerRequest request, HttpListenerResponse response, string path)
        {
            var root = Path.Combine(StubStore.Root, "_graph");
            var segments = path.Split('/');
            Dictionary<string, object> input = null;
            if (request.HttpMethod == "POST" || request.HttpMethod == "PUT")
            {
                using (var reader = new StreamReader(request.InputStream))
                {
                    var text = reader.ReadToEnd();
                    input = string.IsNullOrWhiteSpace(text) ? new Dictionary<string, object>() : Json.Deserialize<Dictionary<string, object>>(text);
                }
            }

            if (segments[0] == "groups" && segments.Length == 1 && request.HttpMethod == "POST")
            {
                // Only a repeated mailNickname is refused; the other properties Graph requires for
                // a group, such as mailEnabled and securityEnabled, are not checked.
                if (All(Path.Combine(root, "groups")).Any(g => Equal(g, "mailNickname", input)))
                {
                    GraphError(response, 400, "Request_BadRequest", "Another object with the same value for property mailNickname already exists.");
                    return;
                }
                // A Microsoft 365 group gets its site at /sites/{mail nickname}.
                StubStore.EnsureSiteCollection($"{request.Url.GetLeftPart(UriPartial.Authority)}/sites/{input["mailNickname"]}", input["displayName"] as string, "GROUP#0");
                Write(response, 201, "application/json", Json.Serialize(Create(Path.Combine(root, "groups"), input)));
            }
            else if (segments[0] == "groups" && segments.Length == 1)
                Write(response, 200, "application/json", Json.Serialize(new Dictionary<string, object> { { "value", Filter(All(Path.Combine(root, "groups")), request.QueryString["$filter"]) } }));
            else if (segments[0] == "groups" && segments.Length == 3 && segments[2] == "team" && request.HttpMethod == "PUT")
            {
                var group = Read(Path.Combine(root, "groups"), segments[1]);
                if (group == null) { GraphError(response, 404, "NotFound", "No group found with id " + segments[1]); return; }
                if (Read(Path.Combine(root, "teams"), segments[1]) != null) { GraphError(response, 409, "Conflict", "The group is already provisioned as a team."); return; }
                input["id"] = segments[1];
                input["displayName"] = group["displayName"];
                Write(response, 201, "application/json", Json.Serialize(NewTeam(root, input)));
            }
            else if (segments[0] == "groups" && segments.Length == 2)
                Found(response, Read(Path.Combine(root, "groups"), segments[1]));
            else if (segments[0] == "teams" && segments.Length == 1 && request.HttpMethod == "POST")
            {
                // A team posted here gets a group record but no site collection, unlike the group
                // POST above, whereas in Graph a new team's group gets its SharePoint site too;
                // the team also exists already when the 202 is sent.
                var group = Create(Path.Combine(root, "groups"), input.Where(p => !p.Key.Contains("@")).ToDictionary(p => p.Key, p => p.Value));
                input["id"] = group["id"];
                NewTeam(root, input);
                response.AddHeader("Location", $"/teams('{group["id"]}')/operations('{Guid.NewGuid()}')");
                response.AddHeader("Content-Location", $"/teams('{group["id"]}')");
                Write(response, 202, "application/json", "");
            }
            else if (segments[0] == "teams" && segments.Length == 2)
                Found(response, Read(Path.Combine(root, "teams"), segments[1]));
            else if (segments[0] == "teams" && segments.Length == 3 && segments[2] == "channels")
            {
                var channels = Path.Combine(root, "channels", segments[1]);
                if (Read(Path.Combine(root, "teams"), segments[1]) == null) { GraphError(response, 404, "NotFound", "No team found with id " + segments[1]); return; }
                if (request.HttpMethod != "POST")
                    Write(response, 200, "application/json", Json.Serialize(new Dictionary<string, object> { { "value", Filter(All(channels), request.QueryString["$filter"]) } }));
                else if (All(channels).Any(c => Equal(c, "displayName", input)))
                    GraphError(response, 400, "NameAlreadyExists", "Channel name already existed, please use other name.");
                else
                    Write(response, 201, "application/json", Json.Serialize(Create(channels, input)));
            }
            else
                GraphError(response, 400, "BadRequest", "Unsupported request: " + path);
        }

        private static Dictionary<string, object> NewTeam(string root, Dictionary<string, object> team)
        {
            Save(Path.Combine(root, "teams"), team);
            Create(Path.Combine(root, "channels", (string)team["id"]), new Dictionary<string, object> { { "displayName", "General" }, { "membershipType", "standard" } });
            return team;
        }

        private static Dictionary<string, object> Create(string folder, Dictionary<string, object> properties)
        {
            properties["id"] = Guid.NewGuid().ToString();
            properties["createdDateTime"] = DateTime.UtcNow.ToString("o");
            Save(folder, properties);
            return properties;
        }

        private static void Save(string folder, Dictionary<string, object> properties)
        {
            Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(Path.Combine(folder, properties["id"] + ".json"), Json.Serialize(properties));
        }

        private static Dictionary<string, object> Read(string folder, string id)
        {
            var file = Path.Combine(folder, id.Trim('\'', '(', ')') + ".json");
            return System.IO.File.Exists(file) ? Json.Deserialize<Dictionary<string, object>>(System.IO.File.ReadAllText(file)) : null;
        }

        private static IEnumerable<Dictionary<string, object>> All(string folder) => Directory.Exists(folder)
            ? Directory.GetFiles(folder, "*.json").Select(f => Json.Deserialize<Dictionary<string, object>>(System.IO.File.ReadAllText(f)))
            : Enumerable.Empty<Dictionary<string, object>>();

        private static bool Equal(Dictionary<string, object> item, string property, Dictionary<string, object> other) =>
            other.TryGetValue(property, out var value) && item.TryGetValue(property, out var existing) &&
            string.Equals(existing as string, value as string, StringComparison.OrdinalIgnoreCase);

        /// <summary>Applies a $filter of the form "property eq 'value'" (the only form asked for).</summary>
        private static List<Dictionary<string, object>> Filter(IEnumerable<Dictionary<string, object>> items, string filter)
        {
            // A $filter of any other form fails this match and returns every item unfiltered,
            // where Graph would refuse it or apply it.
            var match = Regex.Match(filter ?? "", @"^\s*(\w+)\s+eq\s+'(.*)'\s*$");
            return items.Where(i => !match.Success || Equal(i, match.Groups[1].Value, new Dictionary<string, object> { { match.Groups[1].Value, match.Groups[2].Value.Replace("''", "'") } })).ToList();
        }

        private static void Found(HttpListenerResponse response, Dictionary<string, object> item)
        {
            if (item == null) GraphError(response, 404, "NotFound", "The requested resource does not exist.");
            else Write(response, 200, "application/json", Json.Serialize(item));
        }

        private static void GraphError(HttpListenerResponse response, int status, string code, string message) =>
            Write(response, status, "application/json", Json.Serialize(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "code", code }, { "message", message } } } }));

        private static void Write(HttpListenerResponse response, int status, string contentType, string text)
        {
            var body = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}

// Stand-in for the CSOM runtime (Microsoft.SharePoint.Client.Runtime): the context queues changes
// and loads, and ExecuteQuery applies them to the on-disk tenant (see StubStore).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client
{
    public partial class ClientRuntimeContext : IDisposable
    {
        private readonly List<Action> _actions = new List<Action>();
        private readonly List<Action> _loads = new List<Action>();

        public ClientRuntimeContext(string webFullUrl)
        {
            Url = webFullUrl.TrimEnd('/');
            Uri = new Uri(Url);
        }

        public string Url { get; }
        public int RequestTimeout { get; set; } = 180000;
        public bool FormDigestHandlingEnabled { get; set; }
        public ICredentials Credentials { get; set; }
        /// <summary>SharePoint Server Subscription Edition level, so version overwrites are offered.</summary>
        public Version ServerVersion { get; } = new Version(16, 0, 14326, 20450);

        public event EventHandler<WebRequestEventArgs> ExecutingWebRequest;

        internal Uri Uri { get; }
        internal string HostDir => StubStore.HostDir(Uri);
        internal string Authority => Uri.GetLeftPart(UriPartial.Authority);
        internal string UrlOf(string dir) => StubStore.AbsoluteUrl(Authority, ServerRelativeOf(dir));
        internal string ServerRelativeOf(string dir) => StubStore.ServerRelative(dir, HostDir);
        internal string DirOfServerRelative(string serverRelativeUrl) =>
            StubStore.DirOf(new Uri(Authority + "/" + serverRelativeUrl.TrimStart('/')));

        internal string WebDir => StubStore.FindUp(StubStore.DirOf(Uri), HostDir, StubStore.WebFile)
            ?? throw new ServerException($"No web at '{Url}'.", "Microsoft.SharePoint.Client.ResourceNotFoundException");

        internal void Enqueue(Action action) => _actions.Add(action);

        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            // Retrievals only decide whether just existence is checked; in CSOM they choose the
            // properties loaded, and reading one not loaded throws, while here every property is
            // read from disk whenever asked.
            var existsOnly = retrievals.Length > 0 && retrievals.All(r =>
                ((r.Body as UnaryExpression)?.Operand ?? r.Body) is MemberExpression member && member.Member.Name == "Exists");
            _loads.Add(() => clientObject.Ensure(existsOnly));
        }

        public virtual void ExecuteQuery()
        {
            // The request is built only for ExecutingWebRequest handlers and never sent; the work
            // is done on disk.
            var request = (HttpWebRequest)WebRequest.Create(Url + "/_vti_bin/client.svc/ProcessQuery");
            request.Timeout = RequestTimeout;
            ExecutingWebRequest?.Invoke(this, new WebRequestEventArgs(new WebRequestExecutor(request)));

            var actions = _actions.ToList();
            var loads = _loads.ToList();
            _actions.Clear();
            _loads.Clear();
            if (StubStore.FindUp(StubStore.DirOf(Uri), HostDir, StubStore.WebFile) == null)
                throw new WebException("The remote server returned an error: (404) Not Found.", WebExceptionStatus.ProtocolError);
            // All queued changes run before all loads, not in the order they were queued as in
            // CSOM.
            foreach (var action in actions) action();
            foreach (var load in loads) load();
        }

        public Task ExecuteQueryAsync() => Task.Run(() => ExecuteQuery());

        public T CastTo<T>(ClientObject obj) where T : ClientObject =>
            (T)Activator.CreateInstance(typeof(T), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                null, new object[] { obj.Context, obj.Locate }, null);

        public void Dispose()
        {
            _actions.Clear();
            _loads.Clear();
        }
    }

    public partial class ClientContext : ClientRuntimeContext
    {
        public ClientContext(string webFullUrl) : base(webFullUrl) { }
        public ClientContext(Uri webFullUrl) : base(webFullUrl.AbsoluteUri) { }

        /// <summary>
        /// Each access gives a new Web whose unsaved property values are its own; CSOM returns the
        /// same Web object every time.
        /// </summary>
        public Web Web => new Web(this, () => WebDir);
        public Site Site => new Site(this, () => StubStore.FindUp(WebDir, HostDir, StubStore.SiteFile)
            ?? throw new ServerException($"No site collection at '{Url}'."));
    }

    /// <summary>
    /// A server object: where it lives on disk (its locator throws ServerException when it is
    /// missing), with properties set locally until Update and ExecuteQuery write them.
    /// </summary>
    public abstract partial class ClientObject
    {
        internal readonly Func<string> Locate;
        internal readonly Dictionary<string, object> Pending = new Dictionary<string, object>();

        internal ClientObject(ClientRuntimeContext context, Func<string> locate)
        {
            Context = context;
            Locate = locate;
        }

        public ClientRuntimeContext Context { get; }

        internal ClientContext Ctx => (ClientContext)Context;

        /// <summary>The XML element holding this object's properties.</summary>
        internal virtual XElement Element => StubStore.Load(MetaFile);
        internal virtual string MetaFile => null;

        internal virtual void Ensure(bool existsOnly) => Locate();

        protected T Get<T>(string name)
        {
            if (Pending.TryGetValue(name, out var pending)) return (T)pending;
            var attribute = Element?.Attribute(name);
            if (attribute == null) return default(T);
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type == typeof(Guid)) return (T)(object)Guid.Parse(attribute.Value);
            if (type.IsEnum) return (T)Enum.Parse(type, attribute.Value);
            return (T)Convert.ChangeType(attribute.Value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        protected void Set(string name, object value) => Pending[name] = value;

        /// <summary>Queues the locally set properties to be written by ExecuteQuery.</summary>
        protected void QueueUpdate() => Context.Enqueue(() =>
        {
            Locate();
            var values = Pending.ToList();
            Pending.Clear();
            WriteAttributes(values);
        });

        internal virtual void WriteAttributes(IEnumerable<KeyValuePair<string, object>> values)
        {
            var element = Element;
            foreach (var value in values) element.SetAttributeValue(value.Key, value.Value);
            StubStore.Save(element, MetaFile);
        }
    }

    public abstract partial class ClientObjectCollection<T> : ClientObject, IEnumerable<T> where T : ClientObject
    {
        internal ClientObjectCollection(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        internal abstract IEnumerable<T> Items();

        public int Count => Items().Count();
        public IEnumerator<T> GetEnumerator() => Items().ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class ClientResult<T>
    {
        public T Value { get; internal set; }
    }

    public partial class ServerException : Exception
    {
        public ServerException(string message, string serverErrorTypeName = "Microsoft.SharePoint.SPException") : base(message)
        {
            ServerErrorTypeName = serverErrorTypeName;
        }

        public string ServerErrorTypeName { get; }
    }

    public partial class WebRequestEventArgs : EventArgs
    {
        public WebRequestEventArgs(WebRequestExecutor executor)
        {
            WebRequestExecutor = executor;
        }

        public WebRequestExecutor WebRequestExecutor { get; }
    }

    public partial class WebRequestExecutor
    {
        public WebRequestExecutor(HttpWebRequest request)
        {
            WebRequest = request;
        }

        public HttpWebRequest WebRequest { get; }
    }

    public sealed partial class ResourcePath
    {
        public string DecodedUrl { get; private set; }
        public static ResourcePath FromDecodedUrl(string decodedUrl) => new ResourcePath { DecodedUrl = decodedUrl };
    }
}

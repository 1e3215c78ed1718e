/*
 * Calls the GetObjectIdFromUrl SOAP operation of a web's Webs.asmx service and turns the ObjectId
 * element of the reply into an ObjectId. The envelope is built with LINQ to XML and posted as
 * UTF-8. The reply's attributes are read with defaults for any that are missing.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Linq;
using System.Xml.Linq;

namespace RallaVik.SharePoint.WebServices.Core
{
    /// <summary>
    /// What a URL inside a web points at: a folder or file, in which list, as which item.
    /// </summary>
    public class ObjectId
    {
        public bool IsFolder { get; set; }
        public bool IsFile { get; set; }
        public bool IsListItem { get; set; }
        /// <summary>
        /// Guid.Empty when the reply gives no ListId.
        /// </summary>
        public Guid LibraryId { get; set; }
        /// <summary>
        /// Zero when the URL is not a list item; IsListItem tells the two apart.
        /// </summary>
        public int ListItemId { get; set; }
    }

    /// <summary>
    /// The Webs web service (/_vti_bin/Webs.asmx) of a SharePoint web.
    /// </summary>
    public class WebsService
    {
        private const string SoapNamespace = "http://schemas.microsoft.com/sharepoint/soap/";
        private readonly string _siteUrl;

        public WebsService(string siteUrl)
        {
            _siteUrl = siteUrl;
        }

        public ObjectId GetObjectIdFromUrl(string objectUrl)
        {
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            XNamespace sp = SoapNamespace;
            var envelope = new XElement(soap + "Envelope",
                new XElement(soap + "Body", new XElement(sp + "GetObjectIdFromUrl", new XElement(sp + "objectUrl", objectUrl))));
            // Serialized without formatting. ContentLength below is set from these bytes, not from
            // the string length, since UTF-8 can use more than one byte per character.
            var body = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));

            var request = mvWebRequest.Create(_siteUrl.TrimEnd('/') + "/_vti_bin/Webs.asmx");
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers["SOAPAction"] = SoapNamespace + "GetObjectIdFromUrl";
            request.ContentLength = body.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                // Single throws unless the reply holds exactly one ObjectId element.
                var objectId = XElement.Load(stream).Descendants(sp + "ObjectId").Single();
                // Whether ListItemId is present alone decides IsListItem; missing IsFolder or
                // IsFile attributes read as false.
                var listItemId = (int?)objectId.Attribute("ListItemId");
                return new ObjectId
                {
                    IsFolder = (bool?)objectId.Attribute("IsFolder") ?? false,
                    IsFile = (bool?)objectId.Attribute("IsFile") ?? false,
                    IsListItem = listItemId.HasValue,
                    LibraryId = (Guid?)objectId.Attribute("ListId") ?? Guid.Empty,
                    ListItemId = listItemId ?? 0
                };
            }
        }
    }
}

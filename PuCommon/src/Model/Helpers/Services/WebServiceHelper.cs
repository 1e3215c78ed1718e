using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace PuCommon.Model.Helpers.Services
{
    public static partial class WebServiceHelper
    {
        /// <summary>
        /// Posts the parameters as JSON and reads the JSON answer, also when the service answers
        /// with an error status and a body. A service that cannot be reached throws.
        /// </summary>
        public static TResponse Post<TResponse>(string url, object parameters)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(parameters));
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse errorResponse)
            {
                response = errorResponse;
            }

            using (response)
            using (var reader = new StreamReader(response.GetResponseStream() ?? Stream.Null))
            {
                return JsonConvert.DeserializeObject<TResponse>(reader.ReadToEnd());
            }
        }
    }
}

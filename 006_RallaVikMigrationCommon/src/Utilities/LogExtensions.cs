using System;
using System.IO;
using System.Net;
using log4net;

namespace RallaVik.Migration.Common.Utilities
{
    public static class LogExtensions
    {
        /// <summary>
        /// Logs the status and body of a failed response; a response that cannot be read is skipped.
        /// </summary>
        public static void TryLogResponseInfo(this ILog log, HttpWebResponse response, string caller)
        {
            try
            {
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    log.Error($"{caller}: {(int)response.StatusCode} {response.StatusDescription} {reader.ReadToEnd()}");
                }
            }
            catch (Exception ex)
            {
                log.Debug($"{caller}: the response could not be read. {ex.Message}");
            }
        }
    }
}

/*
 * Obtains a verified licence for a server URL and caches it as one XML file per scheme and host in
 * a local store directory. GetLicence uses the cached file if it exists. It asks the licence
 * server when the file is missing, fails verification, has no usable product or belongs to another
 * tenant, and a forced refresh always goes to the server. A server reply that passes the status
 * check is written to the cache and then verified. XML from either source becomes a Licence only
 * after its RSA signature checks out against an embedded public key. Failures are logged and
 * returned as null rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using log4net;
using RallaVik.Migration.Common.Properties;
using RallaVik.Migration.Common.Utilities;

namespace RallaVik.Migration.Common.Licensing
{
    public static class LicenceManager
    {
        private static readonly ILog s_log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set by the static constructor to the single code "Migration". It decides whether a
        /// cached licence still holds a usable product.
        /// </summary>
        public static List<string> ProductCodes { get; }

        public static string GetLocalLicenceDirectory()
        {
            return MigrationUtility.EnsureDirectory("Store");
        }

        /// <summary>
        /// Runs once, before the class is first used, and calls GetLocalLicenceDirectory ahead of
        /// any licence path being built.
        /// </summary>
        static LicenceManager()
        {
            ProductCodes = new List<string> { "Migration" };
            GetLocalLicenceDirectory();
        }

        public static Licence GetLicence(string serverPath, bool forceRefresh)
        {
            try
            {
                Licence licence = null;
                if (forceRefresh)
                {
                    // If we're forcing a refresh then request a licence and update the local XML store
                    licence = GetServerLicence(serverPath);
                }
                else if (File.Exists(GetLocalFilePath(serverPath)))
                {
                    // Return local licence
                    licence = GetLocalLicence(serverPath);
                    // If the local licence is invalid for any reason, request a licence and update the local XML store
                    if (licence == null || !licence.GetValidProducts(ProductCodes, false).Any() || !licence.IsValidForPath(serverPath))
                    {
                        // Reached when the cached file fails to load or verify, holds no product
                        // that is both unexpired and more than ten days from expiry, or belongs to
                        // another tenant. The tenant check queries SharePoint, so this branch
                        // makes a network call even when the cache is good.
                        s_log.Warn($"Failed to load valid local licence for '{serverPath}'. Contacting activation server.");
                        licence = GetServerLicence(serverPath);
                    }
                }
                else
                {
                    // If there's no local licence file then get a new one from the server
                    licence = GetServerLicence(serverPath);
                }
                // Any branch can produce null here, because each helper logs its error and returns
                // null instead of throwing.
                if (licence == null)
                {
                    s_log.Error($"Failed to get licence for '{serverPath}'.");
                    return null;
                }
                return licence;
            }
            catch (Exception ex)
            {
                s_log.Error(ex);
                // Response details are logged only for web errors that carry an HTTP response.
                if (ex is WebException wex && wex.Response is HttpWebResponse webResponse)
                {
                    s_log.TryLogResponseInfo(webResponse, "GetLicence");
                }
                return null;
            }
        }

        private static Licence GetLocalLicence(string serverPath)
        {
            try
            {
                string localFilePath = GetLocalFilePath(serverPath);
                // Whitespace is kept because the signature covers the text nodes.
                XmlDocument licenceXml = new XmlDocument { PreserveWhitespace = true };
                // Load throws on a missing or malformed file; the catch turns that into null,
                // which GetLicence treats as an unusable cache.
                licenceXml.Load(localFilePath);
                return GetLicenceFromXml(serverPath, licenceXml);
            }
            catch (Exception ex)
            {
                s_log.Error(ex);
                return null;
            }
        }

        private static string GetLocalFileName(string serverPath)
        {
            try
            {
                Uri baseUri = new Uri(serverPath);
                UriComponents uriComponents = UriComponents.SchemeAndServer;
                UriFormat uriFormat = UriFormat.SafeUnescaped;
                return baseUri.GetComponents(uriComponents, uriFormat).ToLowerInvariant().Replace("://", "_").Replace(":", "$") + ".xml";
            }
            catch (Exception ex)
            {
                s_log.Error(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the server's XML only when it parses and its root element has no non-empty
        /// status attribute. A status value is logged along with the root's inner XML and gives
        /// null.
        /// </summary>
        private static XmlDocument GetNewLicenceFromFarm(string serverPath)
        {
            try
            {
                XmlDocument licenceXml = null;
                // Issue a request to the licensing server for a new licence.
                // This function returns 'null' if the XML is invalid.
                string licenceXmlValue = LicenceClient.RequestLicence(serverPath);
                if (!string.IsNullOrEmpty(licenceXmlValue))
                {
                    licenceXml = new XmlDocument { PreserveWhitespace = true };
                    // LoadXml throws on malformed text, and the catch below reports that as null.
                    licenceXml.LoadXml(licenceXmlValue);
                }
                if (licenceXml == null)
                {
                    // This exception goes straight to the catch below, which logs it and returns
                    // null.
                    throw new Exception($"Failed to get licence for '{serverPath}'.");
                }
                // Check for a status attribute within the returned XML that might indicate something went wrong.
                string status = null;
                if (licenceXml.DocumentElement.HasAttribute("status"))
                {
                    status = licenceXml.DocumentElement.GetAttribute("status");
                }
                // If there's a status attribute within the root element then fail
                if (!string.IsNullOrEmpty(status))
                {
                    s_log.Error(licenceXml.DocumentElement.InnerXml);
                    return null;
                }
                return licenceXml;
            }
            catch (Exception ex)
            {
                s_log.Error(ex);
                return null;
            }
        }

        private static Licence GetServerLicence(string serverPath)
        {
            try
            {
                // Always set licence locally
                string localFilePath = GetLocalFilePath(serverPath);
                // Only a non-null reply is saved, and it overwrites any cached file for this host.
                // A null reply leaves the old file in place, and GetLicenceFromXml then returns
                // null.
                XmlDocument serverLicence = GetNewLicenceFromFarm(serverPath);
                if (serverLicence != null)
                {
                    serverLicence.Save(localFilePath);
                }
                return GetLicenceFromXml(serverPath, serverLicence);
            }
            catch (Exception ex)
            {
                s_log.Error(ex);
                return null;
            }
        }

        private static string GetLocalFilePath(string serverPath)
        {
            try
            {
                return Path.Combine(GetLocalLicenceDirectory(), $"LICENCE_{GetLocalFileName(serverPath)}");
            }
            catch (Exception ex)
            {
                s_log.Error(ex);
                return string.Empty;
            }
        }

        private static bool IsXmlSignatureValid(XmlDocument licenceXml)
        {
            try
            {
                // A null key from GetCSP makes VerifyXml throw; that, like any other verification
                // error, ends up here as false.
                RSACryptoServiceProvider csp = GetCSP();
                return VerifyXml(licenceXml, csp);
            }
            catch (Exception ex)
            {
                s_log.Error(ex);
                return false;
            }
        }

        private static RSACryptoServiceProvider GetCSP()
        {
            try
            {
                RSACryptoServiceProvider csp = new RSACryptoServiceProvider(2048);
                string xmlString = Resources.LicensingPublicKey;
                // The imported key replaces the 2048-bit key generated by the constructor.
                csp.FromXmlString(xmlString);
                return csp;
            }
            catch (Exception ex)
            {
                s_log.Error(ex);
                return null;
            }
        }

        private static bool VerifyXml(XmlDocument licenceXml, RSA csp)
        {
            if (licenceXml == null)
            {
                throw new ArgumentException("Doc");
            }

            if (csp == null)
            {
                throw new ArgumentException("Key");
            }

            SignedXml signedXml = new SignedXml(licenceXml);
            // Finds elements named Signature anywhere in the document. Exactly one is required;
            // none or several throw a CryptographicException, which IsXmlSignatureValid turns into
            // false.
            XmlNodeList nodeList = licenceXml.GetElementsByTagName("Signature");

            if (nodeList.Count <= 0)
            {
                throw new CryptographicException("Verification failed: No Signature was found in the document.");
            }
            if (nodeList.Count >= 2)
            {
                throw new CryptographicException("Verification failed: More that one signature was found for the document.");
            }
            signedXml.LoadXml((XmlElement)nodeList[0]);
            // Verifies against the supplied public key only, not against any key information
            // carried in the document.
            return signedXml.CheckSignature(csp);
        }

        private static Licence GetLicenceFromXml(string serverPath, XmlDocument licenceXml)
        {
            try
            {
                // Checks run in order: empty document, then signature, then parsing into a
                // Licence.
                if (licenceXml == null || string.IsNullOrEmpty(licenceXml.OuterXml.Trim()))
                {
                    s_log.Error($"No licence found for '{serverPath}' .");
                    return null;
                }
                if (!IsXmlSignatureValid(licenceXml))
                {
                    s_log.Error($"Licence for '{serverPath}' is invalid.");
                    return null;
                }
                // Converts the document to LINQ to XML through OuterXml. A licence with no
                // product-details element throws in the Licence constructor and ends up here as
                // null.
                return new Licence(System.Xml.Linq.XDocument.Parse(licenceXml.OuterXml));
            }
            catch (Exception ex)
            {
                s_log.Error(ex);
                return null;
            }
        }
    }
}

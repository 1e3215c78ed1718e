using RallaVik.Solutions.Provisioning.Interfaces;
using RallaVik.Solutions.Provisioning.LicenceCheck.Domain;
using RallaVik.Solutions.Provisioning.LicenceCheck.Helpers;
using RallaVik.Solutions.Provisioning.LicenceCheck.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace RallaVik.Solutions.Provisioning.LicenceCheck
{
    /// <summary>
    /// Keeps one licence file per scheme and server in the standalone folder. A licence, cached or
    /// fresh, is accepted only after its signature verifies against the embedded public key.
    /// </summary>
    public class MiverenLicensing
    {
        readonly CsomHelper _csomHelper;
        private readonly string _webApplicationUrl;
        private readonly string _schemeAndServer;
        private readonly string _standaloneLicenceDirectory;

        public MiverenLicensing(IClientContextFactory clientContextFactory, string webApplicationUrl, string standaloneLicenceDirectory)
        {
            _csomHelper = new CsomHelper(clientContextFactory);
            _webApplicationUrl = webApplicationUrl;
            Uri uri = new Uri(_webApplicationUrl);
            _schemeAndServer = uri.GetComponents(
                                          UriComponents.SchemeAndServer,
                                          UriFormat.SafeUnescaped).ToLower();
            _standaloneLicenceDirectory = standaloneLicenceDirectory;
        }

        /// <summary>
        /// Returns a fully populated Licence object.   The data will be from
        /// the local file if it's available.   If not available from the local file then the data is loaded from
        /// the server.
        /// </summary>
        /// <param name="productCodes"></param>
        /// <returns></returns>
        public MiverenLicence GetLicence(List<string> productCodes)
        {
            // The cached file is used only while it verifies and is neither expired nor expiring.
            // Every other case goes to the server, and null means no usable licence.
            MiverenLicence licence;
            string localFileName = GetLocalFilePath();
            if (File.Exists(localFileName))
            {
                licence = LoadLocalLicence(localFileName, productCodes);
                if (licence == null)
                {
                    licence = GetServerLicence(productCodes);
                }
                else if (licence.IsExpired || licence.IsExpiring)
                {
                    // The server result replaces the cached licence outright, so a failed refresh
                    // returns null even when the cached one is only expiring.
                    licence = GetServerLicence(productCodes);
                }
            }
            else
            {
                licence = GetServerLicence(productCodes);
            }
            return licence;
        }

        /// <summary>
        /// This method returns a populated Licence object.  It attempts to retrieve the licence
        /// xml using the following methods:-
        ///
        /// 1. Loads data from the local file.
        /// 2. If not available from the local file loads the data from standalone folder.
        ///
        /// </summary>
        public MiverenLicence GetLocalLicence(List<string> productCodes)
        {
            // Never contacts the server; a licence that fails verification gives null here.
            string localFilePath = GetLocalFilePath();
            if (File.Exists(localFilePath))
            {
                return LoadLocalLicence(localFilePath, productCodes);
            }
            else if (Directory.Exists(_standaloneLicenceDirectory))
            {
                // Find the first file in the directory whose name contains the local licence file name.
                DirectoryInfo directoryInfo = new DirectoryInfo(_standaloneLicenceDirectory);
                FileInfo[] files = directoryInfo.GetFiles();
                string fileName = Path.GetFileName(localFilePath);
                // The exact file lives in this same folder, so this only finds other files whose
                // names contain it, ignoring case. With several matches, the first in GetFiles
                // order wins, and that order is not guaranteed.
                FileInfo standaloneFile = files.FirstOrDefault(file => file.Name.IndexOf(fileName, StringComparison.OrdinalIgnoreCase) > -1);
                if (standaloneFile == null)
                {
                    return null;
                }
                return LoadLocalLicence(standaloneFile.FullName, productCodes);
            }
            return null;
        }

        /// <summary>
        /// Returns a new licence that is direct from the webservice.
        /// </summary>
        /// <returns></returns>
        MiverenLicence GetServerLicence(List<string> productCodes)
        {
            try
            {
                string localFileName = GetLocalFilePath();
                XmlDocument licenceXml = GetNewLicenceFromFarm();
                Directory.CreateDirectory(Path.GetDirectoryName(localFileName));
                if (licenceXml == null || string.IsNullOrWhiteSpace((licenceXml.OuterXml.Trim())))
                {
                    return null;
                }
                // A licence that fails verification is still written. LoadLocalLicence rechecks
                // the signature on every read, so such a file is never accepted from disk.
                licenceXml.Save(localFileName);
                //We check the signature after we have saved the new licence.
                //If the signature is invalid we return a null licence.
                if (!IsXmlSignatureValid(licenceXml))
                {
                    return null;
                }
                    return GetLicenceFromXml(productCodes, licenceXml);     
            }
            catch (Exception)
            {
                // Every failure, including a farm reporting a status, ends as null, so callers
                // cannot tell the causes apart.
                return null;
            }
        }

        /// <summary>
        /// Returns the licence from the local data.
        /// </summary>
        /// <param name="licenceFilePath">Path to Licence XML file.</param>
        /// <param name="productCodes">Product codes.</param>
        /// <returns></returns>
        MiverenLicence LoadLocalLicence(string licenceFilePath, List<string> productCodes)
        {
            if (string.IsNullOrWhiteSpace(licenceFilePath))
            {
                throw new ArgumentNullException(MethodBase.GetCurrentMethod().Name + " received a null or empty licenceFilePath.");
            }
            if (!File.Exists(licenceFilePath))
            {
                return null;
            }
            try
            {
                XmlDocument licenceXml = new XmlDocument();
                licenceXml.Load(licenceFilePath);
                if (string.IsNullOrWhiteSpace((licenceXml.OuterXml.Trim())))
                {
                    return null;
                }

                //Only check the signature when we are trying to load it.
                if (!IsXmlSignatureValid(licenceXml))
                {
                    return null;
                }
                return GetLicenceFromXml(productCodes, licenceXml);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A missing key, a bad signature count or any other throw counts as invalid.
        /// </summary>
        bool IsXmlSignatureValid(XmlDocument licenceXml)
        {
            try
            {
                RSACryptoServiceProvider csp = GetCSP();

                return VerifyXml(licenceXml, csp);
            }
            catch (Exception)
            {
                return false;
            }
        }


        RSACryptoServiceProvider GetCSP()
        {
            try
            {
                RSACryptoServiceProvider csp = new RSACryptoServiceProvider(2048);
                csp.FromXmlString(Resources.LicensingPublicKey);

                return csp;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Verify the signature of an XML document against an asymmetric
        /// algorithm and return the result.
        /// </summary>
        /// <remarks>
        /// From: http://msdn.microsoft.com/en-us/library/88hddkax.aspx
        /// </remarks>
        bool VerifyXml(XmlDocument licenceXml, RSA csp)
        {
            // CheckSignature with an explicit key checks only against that key and ignores any key
            // information inside the document. Missing arguments and a signature count other than
            // one throw.
            if (licenceXml == null)
            {
                throw new ArgumentException("Doc");
            }

            if (csp == null)
            {
                throw new ArgumentException("Key");
            }

            // Create a new SignedXml object and pass it
            // the XML document class.
            SignedXml signedXml = new SignedXml(licenceXml);

            // Find the "Signature" node and create a new
            // XmlNodeList object.
            XmlNodeList nodeList = licenceXml.GetElementsByTagName("Signature");

            // Throw an exception if no signature was found.
            if (nodeList.Count <= 0)
            {
                throw new CryptographicException("Verification failed: No Signature was found in the document.");
            }

            // This example only supports one signature for
            // the entire XML document.  Throw an exception
            // if more than one signature was found.
            if (nodeList.Count >= 2)
            {
                throw new CryptographicException("Verification failed: More that one signature was found for the document.");
            }

            // Load the first <signature> node.  
            signedXml.LoadXml((XmlElement)nodeList[0]);

            // Check the signature and return the result.
            return signedXml.CheckSignature(csp);
        }

        /// <summary>
        /// Returns the local filepath for the local licence file.
        /// </summary>
        string GetLocalFilePath()
        {
            return Path.Combine(_standaloneLicenceDirectory, GetLocalFileName());
        }

        string GetLocalFileName()
        {
            return (_schemeAndServer.Replace("://", "_") + ".xml").Replace("/", "_").Replace(":","_");
        }

        /// <summary>
        /// Returns the Licence from the SharePoint farm.   Gets the Licence XML and instantiates the data.
        /// </summary>
        /// <returns></returns>
        XmlDocument GetNewLicenceFromFarm()
        {
            XmlDocument licenceXml = null;
            if (MiverenServiceUtility.IsSharePointOnline(_webApplicationUrl))
            {
                //Try the non-legacy approach first...
                licenceXml = GetSPOLicence();
            }
            else
            {

                // Only a 404 from the farm service falls back to the online service. Other web
                // errors leave the licence null and end in the exception below, while non-web
                // failures also fall back.
                try
                {
                    //Try the legacy approach API first
                    DmfService dmf = new DmfService(_webApplicationUrl);
                    XmlElement licenceXmlElement = (XmlElement)dmf.GetFarmLicence();

                    // Whitespace is kept because the signature covers the text nodes, and dropping
                    // them can change the digest.
                    licenceXml = new XmlDocument
                    {
                        PreserveWhitespace = true
                    };

                    licenceXml.LoadXml(licenceXmlElement.OuterXml);
                }
                catch (WebException ex)
                {
                    HttpWebResponse response = ex.Response as HttpWebResponse;
                    if (response != null && response.StatusCode == HttpStatusCode.NotFound)
                    {
                        licenceXml = GetSPOLicence();
                    }
                }
                catch (Exception)
                {
                    licenceXml = GetSPOLicence();
                }
            }
            if (licenceXml == null)
            {
                // GetServerLicence catches this and returns null.
                throw new Exception("Failed to get licence for '" + _schemeAndServer + "'.");
            }

            // Any non-blank status attribute means no licence is used. Null is returned here
            // rather than thrown.
            string farmStatus = null;
            if (licenceXml.DocumentElement.HasAttribute("status"))
            {
                farmStatus = licenceXml.DocumentElement.GetAttribute("status");
            }
            if (!string.IsNullOrWhiteSpace(farmStatus))
            {
                return null;
            }

            return licenceXml;
        }

        private XmlDocument GetSPOLicence()
        {
            XmlDocument licenceXml = null;
            //Try the non-legacy approach API
            string licence = WebRequestHelper.RequestLicence(_webApplicationUrl, _csomHelper.GetLoginName(_webApplicationUrl));
            // A blank response gives null, which the caller turns into the exception above.
            if (!string.IsNullOrWhiteSpace(licence))
            {
                licenceXml = new XmlDocument();
                licenceXml.LoadXml(licence);
            }
            return licenceXml;
        }

        /// <summary>
        /// Returns the licence by XML.
        /// </summary>
        /// <param name="productCodes"></param>
        /// <param name="licenceXml"></param>
        /// <returns></returns>
        MiverenLicence GetLicenceFromXml(List<string> productCodes, XmlDocument licenceXml)
        {
            // The root must be rallavikproductdetails. The first product in document order whose
            // code is requested wins, and a farmid that is not a Guid throws FormatException,
            // which callers catch.
            foreach (XmlElement productElement in licenceXml.SelectNodes(@"/rallavikproductdetails/product"))
            {
                if (productCodes.Contains(productElement.GetAttribute("code")))
                {
                    Guid guid = new Guid(licenceXml.DocumentElement.GetAttribute("farmid"));
                    return new MiverenLicence(guid, productElement);
                }
            }

            return null;
        }


    }
}

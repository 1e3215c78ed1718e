/*
 * Builds an in-memory licence from XML. The constructor takes the tenant id and the products from
 * the first product-details element, and the query methods filter Products by code and by expiry
 * state. IsValidForPath compares the stored tenant with the one found for a SharePoint URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using RallaVik.Migration.Common.SharePoint.Utilities;

namespace RallaVik.Migration.Common.Licensing
{
    /// <summary>
    /// Parsed view of a signed licence document. The tenant is read from the "farmid" attribute of
    /// the first rallavikproductdetails element, and products are nested under that element.
    /// </summary>
    public class Licence
    {
        public Guid TenantId { get; }
        public List<Product> Products { get; }

        public Licence(XDocument licenceXml)
        {
            XElement[] productDetails = licenceXml.Descendants("rallavikproductdetails").ToArray();
            // Only the first match is used; any further product-details elements are ignored.
            XElement productDetailsNode = productDetails.FirstOrDefault();
            if (productDetailsNode == null)
            {
                throw new LicenceInvalidException("No licence found. Tenant might need to be activated.");
            }
            // A missing farmid attribute casts to null, which makes the Guid constructor throw, so
            // the licence fails to build.
            TenantId = new Guid((string)productDetailsNode.Attribute("farmid"));
            Products = new List<Product>();
            // Descendants rather than Elements, so product elements at any depth below the details
            // node are collected.
            IEnumerable<XElement> productNodes = productDetailsNode.Descendants("product");
            if (productNodes.Any())
            {
                foreach (XElement productNode in productNodes)
                {
                    Products.Add(new Product(productNode));
                }
            }
        }

        public bool IsValidForPath(string path)
        {
            // Looks up the tenant of the site's full web URL. An empty tenant id never matches,
            // even when TenantId is also empty.
            Guid tenantId = SPOUtility.GetTenantId(SPOUtility.GetContextInfo(path).d.GetContextWebInformation.WebFullUrl);
            return tenantId != Guid.Empty && tenantId == TenantId;
        }

        public IEnumerable<Product> GetValidProducts(List<string> licenceCodes)
        {
            return GetValidProducts(licenceCodes, true);
        }

        /// <summary>
        /// Expired products are always dropped; with includeExpiringProducts false, products within
        /// ten days of expiry are dropped too. The query is lazy, so expiry is checked against the
        /// clock each time it is enumerated.
        /// </summary>
        public IEnumerable<Product> GetValidProducts(List<string> licenceCodes, bool includeExpiringProducts)
        {
            IEnumerable<Product> validLicenceProducts = GetProducts(licenceCodes).Where(p => !p.IsExpired);
            if (!includeExpiringProducts)
            {
                validLicenceProducts = validLicenceProducts.Where(p => !p.IsExpiring);
            }
            return validLicenceProducts;
        }

        public IEnumerable<Product> GetExpiredProducts(List<string> licenceCodes)
        {
            return GetProducts(licenceCodes).Where(p => p.IsExpired);
        }

        public IEnumerable<Product> GetProducts(List<string> licenceCodes)
        {
            // Codes match by exact, case-sensitive string comparison.
            return Products.Where(p => licenceCodes.Contains(p.Code));
        }
    }
}

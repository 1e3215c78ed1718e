/*
 * Reads one product element's code, name and expiry date, and derives expiry flags from the
 * current clock.
 */
using System;
using System.Xml.Linq;
using RallaVik.Migration.Common.Utilities;

namespace RallaVik.Migration.Common.Licensing
{
    public class Product
    {
        public string Code { get; }
        public string Name { get; }
        public DateTime ExpiryDate { get; }
        public DateTime ExpiryDateLocal => ExpiryDate.ToLocalTime();
        public bool IsExpired => ExpiryDate < DateTime.Now;
        /// <summary>
        /// Also true for dates already past. For example, 3.5 days left gives 3.5 &lt; 10.
        /// </summary>
        public bool IsExpiring => (ExpiryDate - DateTime.Now).TotalDays < 10;

        public Product(XElement productXml)
        {
            Code = (string)productXml.Attribute("code");
            Name = (string)productXml.Attribute("name");
            // If parsing fails, ExpiryDate keeps its default DateTime.MinValue and the product
            // counts as expired.
            if (DateTimeUtility.TryParseISO8601String((string)productXml.Attribute("expirydate"), out DateTime expiryDate))
            {
                ExpiryDate = expiryDate;
            }
        }
    }
}

using System;
using System.Globalization;
using System.Xml;

namespace RallaVik.Solutions.Provisioning.LicenceCheck.Domain
{
    /// <summary>
    /// One product of a farm's licence. An unparsable or absent expirydate (ISO 8601) leaves
    /// DateTime.MinValue, which counts as expired.
    /// </summary>
    public class MiverenLicence
    {
        public Guid FarmId { get; }
        public DateTime ExpiryDate { get; }
        public bool IsExpired => ExpiryDate < DateTime.Now;
        /// <summary>Fewer than 10 days left; also true once expired.</summary>
        public bool IsExpiring => (ExpiryDate - DateTime.Now).TotalDays < 10;

        public MiverenLicence(Guid farmId, XmlElement productElement)
        {
            FarmId = farmId;
            if (DateTime.TryParse(productElement.GetAttribute("expirydate"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime expiryDate))
            {
                ExpiryDate = expiryDate.Kind == DateTimeKind.Utc ? expiryDate.ToLocalTime() : expiryDate;
            }
        }
    }
}

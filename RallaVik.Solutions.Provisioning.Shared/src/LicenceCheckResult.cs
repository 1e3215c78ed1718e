/*
 * Licence status and expiry date that ProvisioningClient.CheckLicence returns; the expiry is
 * DateTime.MinValue without a licence.
 */
using System;
using RallaVik.Solutions.Provisioning.Interfaces;

namespace RallaVik.Solutions.Provisioning.Shared
{
    public class LicenceCheckResult : ILicenceCheckResult
    {
        public LicenceStatus LicenceStatus { get; set; }

        public DateTime ExpiryDate { get; set; }
    }
}

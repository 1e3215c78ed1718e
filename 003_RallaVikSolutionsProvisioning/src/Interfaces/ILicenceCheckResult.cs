/*
 * COM-visible contract for the outcome of a licence check: a status plus the date the licence
 * expires.
 */
using System;
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    [Guid("C3F1D7A4-2B6E-4E59-8A0D-71E9B4C52F18")]
    [ComVisible(true)]
    public interface ILicenceCheckResult
    {
        LicenceStatus LicenceStatus { get; set; }

        DateTime ExpiryDate { get; set; }
    }
}

/*
 * COM-visible record of one provisioned item: a ProvisionedComponentType value plus both a Guid Id
 * and a string NonGuidId.
 */
using System;
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    [Guid("3737D0C6-CAF0-4CEA-A65B-E8F7FDC04DDA")]
    [ComVisible(true)]
    public interface IProvisionedComponent
    {
        ProvisionedComponentType ComponentType { get; set; }

        Guid Id { get; set; }

        string NonGuidId { get; set; }
    }
}

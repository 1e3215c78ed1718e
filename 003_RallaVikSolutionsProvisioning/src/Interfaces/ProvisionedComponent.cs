/*
 * Plain settable implementation of IProvisionedComponent: a component type with a Guid Id and a
 * text NonGuidId.
 */
using System;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    public class ProvisionedComponent : IProvisionedComponent
    {
        public ProvisionedComponentType ComponentType { get; set; }

        public Guid Id { get; set; }

        public string NonGuidId { get; set; }
    }
}

/*
 * A list item to provision, with a settable content type and read-only created and modified times.
 */
using System;

namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
  public interface IProvisionListItem : IProvisionObject
  {
    string ContentType { get; set; }
    
    DateTime Created { get; }
    
    DateTime Modified { get; }
  }
}

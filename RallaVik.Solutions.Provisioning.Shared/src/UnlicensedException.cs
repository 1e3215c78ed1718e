/*
 * An exception that carries only a message and is tagged with the IUnlicensedException marker
 * interface.
 */
using System;
using RallaVik.Solutions.Provisioning.Utilities.Domain;

namespace RallaVik.Solutions.Provisioning.Shared
{
    public class UnlicensedException : Exception, IUnlicensedException
    {
        public UnlicensedException( string message ) : base( message )
        {
        }
    }
}

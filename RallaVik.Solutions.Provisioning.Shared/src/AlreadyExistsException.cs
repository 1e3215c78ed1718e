/*
 * Signals that what an operation would create or add already exists; carries only a message.
 */
using System;
using RallaVik.Solutions.Provisioning.Utilities.Domain;

namespace RallaVik.Solutions.Provisioning.Shared
{
    public class AlreadyExistsException : Exception, IAlreadyExistsException
    {
        public AlreadyExistsException( string message ) : base( message )
        {
        }
    }
}

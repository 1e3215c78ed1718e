/*
 * An exception that carries only a message, with no inner exception or extra data.
 */
using System;

namespace RallaVik.Solutions.Provisioning.Console
{
    public class ConsoleProvisioningException : Exception
    {
        public ConsoleProvisioningException( string message ) : base( message )
        {
        }
    }
}

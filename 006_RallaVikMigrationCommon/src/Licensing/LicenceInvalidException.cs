/*
 * Declares an exception for an invalid licence, built through the usual three Exception
 * constructor forms.
 */
using System;

namespace RallaVik.Migration.Common.Licensing
{
    public class LicenceInvalidException : Exception
    {
        public LicenceInvalidException()
        {

        }
        public LicenceInvalidException(string message) : base(message)
        {

        }
        /// <summary>
        /// Keeps the underlying failure available as InnerException for callers.
        /// </summary>
        public LicenceInvalidException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}

using System;
using RallaVik.Solutions.Provisioning.Interfaces;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Operation;

namespace RallaVik.Solutions.Provisioning.Utilities.Helpers
{
    public static class OperationHelper
    {
        public static string GetFilePath( OperationArguments arguments )
        {
            return arguments.GetStringProperty( "FILEPATH", true );
        }

        /// <summary>
        /// Hands one operation to the provisioning client.
        /// </summary>
        public static IResult ProcessOperation( IProvisioningClient client, OperationArguments arguments )
        {
            throw new NotSupportedException( $"The operation type '{arguments.OperationType}' is not supported by the provisioning client." );
        }

        public static IResult ProcessOperation( IProvisioningClient client, IDocumentSet documentSet )
        {
            throw new NotSupportedException( $"The operation type '{OperationType.CreateDocumentSet}' is not supported by the provisioning client." );
        }
    }
}

/*
 * Dispatches a parsed command to the matching IProvisioningClient call, reading each argument it
 * needs from OperationArguments and converting numbers and flags. The first ProcessOperation
 * requires -url, -packagekey and -optionkey for every operation, then reads that operation's own
 * arguments while building the call, so a missing required argument raises ArgumentException
 * before the client is reached. The second ProcessOperation turns an IDocumentSet into a document
 * set creation without package or option keys. Operation types without a case raise
 * NotSupportedException.
 */
using System;
using System.Globalization;
using RallaVik.Solutions.Provisioning.Interfaces;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Operation;

namespace RallaVik.Solutions.Provisioning.Utilities.Helpers
{
    public static class OperationHelper
    {
        /// <summary>
        /// Required, so a missing or blank -filepath throws ArgumentException.
        /// </summary>
        public static string GetFilePath( OperationArguments arguments )
        {
            return arguments.GetStringProperty( "FILEPATH", true );
        }

        /// <summary>
        /// Hands one operation to the provisioning client, with the arguments that help lists for it.
        /// </summary>
        public static IResult ProcessOperation( IProvisioningClient client, OperationArguments arguments )
        {
            // Read before the switch, so even an unsupported type such as CheckConfiguration fails
            // on a missing -url before it can reach NotSupportedException.
            var url = arguments.GetStringProperty( "URL", true );
            var packageKey = arguments.GetStringProperty( "PACKAGEKEY", true );
            var optionKey = arguments.GetStringProperty( "OPTIONKEY", true );
            switch( arguments.OperationType )
            {
                case OperationType.AddToLibrary:
                    return client.AddToLibrary( url, packageKey, optionKey );
                case OperationType.AddToSite:
                    return client.AddToSite( url, packageKey, optionKey );
                case OperationType.AddToSiteCollection:
                    // Repair is false unless -repair reads as true; an absent or unrecognised
                    // value counts as false.
                    return client.AddToSiteCollection( new SpAddToSiteCollection { Url = url, PackageKey = packageKey, OptionKey = optionKey, Repair = arguments.GetNullableBooleanProperty( "REPAIR", false ) == true } );
                case OperationType.CreateSiteCollection:
                    // -sitetemplate and the three numbers (language ID, time zone ID and storage)
                    // are required; title, hub site URL and administrator may be null, and
                    // -includelist counts only when it reads as true.
                    return client.CreateSiteCollection( url, packageKey, optionKey, arguments.GetStringProperty( "SITETEMPLATE", true ), arguments.GetStringProperty( "TITLE", false ),
                        GetNumber<uint>( arguments, "LANGUAGEID" ), GetNumber<int>( arguments, "TIMEZONEID" ), GetNumber<int>( arguments, "STORAGE" ),
                        arguments.GetStringProperty( "HUBSITEURL", false ), arguments.GetStringProperty( "ADMINISTRATOR", false ), arguments.GetNullableBooleanProperty( "INCLUDELIST", false ) == true );
                case OperationType.CreateSite:
                    return client.CreateSite( url, packageKey, optionKey, arguments.GetStringProperty( "TITLE", true ), arguments.GetStringProperty( "DESCRIPTION", false ), GetNumber<uint>( arguments, "LANGUAGEID" ) );
                case OperationType.CreateLibrary:
                    return client.CreateLibrary( url, packageKey, optionKey, arguments.GetStringProperty( "NAME", true ), arguments.GetStringProperty( "DESCRIPTION", false ) );
                case OperationType.CreateTeam:
                    // Absent or unrecognised flags become MAILENABLED true and SECURITYENABLED
                    // false; -visibility is required but passed on as text without any check on
                    // its value.
                    return client.CreateTeam( url, packageKey, optionKey, arguments.GetStringProperty( "DISPLAYNAME", true ), arguments.GetStringProperty( "MAILNICKNAME", true ),
                        arguments.GetStringProperty( "DESCRIPTION", false ), arguments.GetStringProperty( "VISIBILITY", true ), arguments.GetNullableBooleanProperty( "MAILENABLED", false ) ?? true,
                        arguments.GetNullableBooleanProperty( "SECURITYENABLED", false ) ?? false, arguments.GetStringProperty( "HUBSITEURL", false ), arguments.GetStringProperty( "OWNERS", false ), arguments.GetStringProperty( "MEMBERS", false ) );
                case OperationType.CreateChannel:
                    return client.CreateChannel( url, packageKey, optionKey, arguments.GetStringProperty( "DISPLAYNAME", true ), arguments.GetStringProperty( "DESCRIPTION", false ) );
                case OperationType.CreateDocumentSet:
                    // Here -filepath is optional, unlike in GetFilePath.
                    return client.CreateDocumentSet( url, packageKey, optionKey, arguments.GetStringProperty( "DISPLAYNAME", true ), arguments.GetStringProperty( "PARENTCONTENTTYPEID", true ),
                        arguments.GetStringProperty( "FILEPATH", false ), arguments.GetStringProperty( "COMPONENTS", false ) );
            }
            // Reached by the seven types without a case: the configuration, batch and Excel
            // operations, CreateTenant, CreateNewSiteCollection and CreateChannelTab.
            throw new NotSupportedException( $"The operation type '{arguments.OperationType}' is not supported by the provisioning client." );
        }

        /// <summary>
        /// A document set of an Excel row: the Document Set content type, no package option.
        /// </summary>
        public static IResult ProcessOperation( IProvisioningClient client, IDocumentSet documentSet )
        {
            // Only Url and Name come from the document set; the last two arguments, which the
            // command form fills from -filepath and -components, are null here.
            return client.CreateDocumentSet( documentSet.Url, null, null, documentSet.Name, DocumentSetContentTypeId, null, null );
        }

        private const string DocumentSetContentTypeId = "0x0120D520";

        /// <summary>
        /// Convert.ChangeType with the invariant culture turns "1033" into 1033 for a uint. A
        /// negative value for a uint, an overflow or text such as "12a" fails and is rethrown as
        /// ArgumentException naming the key, while a missing key has already thrown inside
        /// GetStringProperty.
        /// </summary>
        private static T GetNumber<T>( OperationArguments arguments, string key )
        {
            var value = arguments.GetStringProperty( key, true );
            try
            {
                return (T)Convert.ChangeType( value, typeof( T ), CultureInfo.InvariantCulture );
            }
            catch( Exception )
            {
                throw new ArgumentException( $"The argument '-{key.ToLowerInvariant()}' value '{value}' is not a number." );
            }
        }
    }
}

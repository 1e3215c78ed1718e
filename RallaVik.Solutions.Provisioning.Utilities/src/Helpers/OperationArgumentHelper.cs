/*
 * Turns command-line words into OperationArguments. GetArguments walks them in pairs, a
 * dash-prefixed key followed by its value, into a case-insensitive dictionary, and
 * GetOperationType maps the -operation value to an OperationType. A malformed key, a key without a
 * value, a repeated key, a missing -operation or an unknown operation each raise
 * ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Operation;

namespace RallaVik.Solutions.Provisioning.Utilities.Helpers
{
    public static class OperationArgumentHelper
    {
        /// <summary>
        /// Reads "-key value" pairs; "-operation" names the operation by its help command word or
        /// its operation type name.
        /// </summary>
        public static OperationArguments GetArguments( string[] args )
        {
            var arguments = new Dictionary<string, string>( StringComparer.OrdinalIgnoreCase );
            for( var i = 0; i < args.Length; i++ )
            {
                // A lone dash or a word without a leading dash is rejected, so positional values
                // are not allowed: "-url x y" fails at y.
                if( args[i].Length < 2 || args[i][0] != '-' )
                {
                    throw new ArgumentException( $"Unknown argument '{args[i]}'." );
                }
                if( i + 1 == args.Length )
                {
                    throw new ArgumentException( $"The argument '{args[i]}' has no value." );
                }
                // Repeats are found without regard to case, so -Url and -URL clash.
                if( arguments.ContainsKey( args[i].Substring( 1 ) ) )
                {
                    throw new ArgumentException( $"The argument '{args[i]}' is given more than once." );
                }
                // The ++i consumes the value, so the next pass starts at the next key; the value
                // itself is not checked, so it may begin with a dash.
                arguments.Add( args[i].Substring( 1 ), args[++i] );
            }

            string operation;
            // The operation entry stays in the dictionary handed to OperationArguments.
            if( !arguments.TryGetValue( "OPERATION", out operation ) )
            {
                throw new ArgumentException( "The required argument '-operation' has not been specified." );
            }
            return new OperationArguments( GetOperationType( operation ), arguments );
        }

        private static OperationType GetOperationType( string operation )
        {
            // The four short words are tried first; any other value must equal an OperationType
            // name apart from case, so "createsite" gives CreateSite.
            switch( operation.ToUpperInvariant() )
            {
                case "CHECKCONFIG":
                    return OperationType.CheckConfiguration;
                case "DEPLOYCONFIG":
                    return OperationType.DeployConfiguration;
                case "BATCHFILE":
                    return OperationType.ProcessBatchFile;
                case "EXCELFILE":
                    return OperationType.ProcessExcelFile;
            }

            // Matching against the names first rejects numbers such as "3", which Enum.Parse alone
            // would read as ProcessExcelFile.
            var name = Enum.GetNames( typeof( OperationType ) ).FirstOrDefault( n => n.Equals( operation, StringComparison.OrdinalIgnoreCase ) );
            if( name == null )
            {
                throw new ArgumentException( $"Unknown operation '{operation}'." );
            }
            return (OperationType)Enum.Parse( typeof( OperationType ), name );
        }
    }
}

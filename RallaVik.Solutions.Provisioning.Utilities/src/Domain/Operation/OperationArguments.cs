/*
 * Wraps the parsed arguments of one command together with its OperationType and offers lookups by
 * key. GetStringProperty treats a missing key and a whitespace-only value alike, returning null or
 * throwing when the key is required. GetNullableBooleanProperty builds on it to read flag values.
 */
using System;
using System.Collections.Generic;

namespace RallaVik.Solutions.Provisioning.Utilities.Domain.Operation
{
    /// <summary>
    /// The "-key value" pairs of one command. Keys are compared without regard to case.
    /// </summary>
    public class OperationArguments
    {
        private readonly Dictionary<string, string> _arguments;

        public OperationType OperationType { get; private set; }

        public OperationArguments( OperationType operationType, Dictionary<string, string> arguments )
        {
            OperationType = operationType;
            // The copy always compares keys without regard to case, whatever comparer the caller's
            // dictionary used; a caller dictionary holding keys that differ only by case would
            // make this constructor throw.
            _arguments = new Dictionary<string, string>( arguments, StringComparer.OrdinalIgnoreCase );
        }

        public bool ContainsKey( string key )
        {
            return _arguments.ContainsKey( key );
        }

        public string GetStringProperty( string key, bool required )
        {
            string value;
            if( _arguments.TryGetValue( key, out value ) && !string.IsNullOrWhiteSpace( value ) )
            {
                return value;
            }

            if( required )
            {
                // The message shows the key in lower case, so GetStringProperty("URL", true)
                // reports '-url'.
                throw new ArgumentException( $"The required argument '-{key.ToLowerInvariant()}' has not been specified." );
            }
            return null;
        }

        /// <summary>
        /// Accepts 1, true, 0 and false; any other value counts as not given.
        /// </summary>
        public bool? GetNullableBooleanProperty( string key, bool required )
        {
            // Surrounding spaces and case are ignored, so " True " gives true. A required key that
            // is missing or blank throws inside GetStringProperty first, with that method's
            // message.
            switch( GetStringProperty( key, required )?.Trim().ToUpperInvariant() )
            {
                case "1":
                case "TRUE":
                    return true;
                case "0":
                case "FALSE":
                    return false;
            }

            // Reached when the value is absent or not one of the four accepted words; when not
            // required, a value such as "yes" reads as null.
            if( required )
            {
                throw new ArgumentException( $"The argument '-{key.ToLowerInvariant()}' accepts the values 1, true, 0, false." );
            }
            return null;
        }
    }
}

/*
 * Reads a text file of commands into a BatchFile with one BatchFileLine per kept line, holding
 * both the raw text and its split arguments. GetContents checks that the file exists, reads every
 * line at once and passes each kept line to SplitArguments. SplitArguments walks the characters
 * with a quote flag, so whitespace inside double quotes does not split an argument.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RallaVik.Solutions.Provisioning.Utilities.Domain
{
    public static class BatchFileHelper
    {
        /// <summary>
        /// One operation per line; blank lines are skipped.
        /// </summary>
        public static BatchFile GetContents( string filePath )
        {
            if( !File.Exists( filePath ) )
            {
                throw new FileNotFoundException( $"File not found for '{filePath}' file path." );
            }

            var batchFile = new BatchFile();
            foreach( var line in File.ReadAllLines( filePath ) )
            {
                // Lines of only spaces or tabs are skipped as well; kept lines go into RawLine
                // untrimmed.
                if( !string.IsNullOrWhiteSpace( line ) )
                {
                    batchFile.Lines.Add( new BatchFileLine { RawLine = line, Args = SplitArguments( line ) } );
                }
            }
            return batchFile;
        }

        private static string[] SplitArguments( string line )
        {
            var args = new List<string>();
            var current = new StringBuilder();
            var inQuotes = false;
            var hasArgument = false;
            foreach( var c in line )
            {
                // The quote itself is dropped, and quotes may sit mid-word: ab"c d"e gives the
                // single argument abc de. Setting hasArgument keeps an empty pair of quotes, so a
                // "" b gives a, an empty string and b.
                if( c == '"' )
                {
                    inQuotes = !inQuotes;
                    hasArgument = true;
                }
                else if( char.IsWhiteSpace( c ) && !inQuotes )
                {
                    // A run of whitespace closes only one argument, because hasArgument is false
                    // after the first character of the run.
                    if( hasArgument )
                    {
                        args.Add( current.ToString() );
                        current.Clear();
                        hasArgument = false;
                    }
                }
                else
                {
                    current.Append( c );
                    hasArgument = true;
                }
            }

            // Adds the last argument, which no whitespace closed; an unclosed quote runs on to the
            // end of the line.
            if( hasArgument )
            {
                args.Add( current.ToString() );
            }
            return args.ToArray();
        }
    }
}

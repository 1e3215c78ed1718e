/*
 * Carries the set of upper-cased help switches that select which help sections print.
 */
using System.Collections.Generic;

namespace RallaVik.Solutions.Provisioning.Console.Domain
{
    public class Help
    {
        public HashSet<string> Options { get; private set; }

        public Help(HashSet<string> options)
        {
            Options = options;
        }
    }
}

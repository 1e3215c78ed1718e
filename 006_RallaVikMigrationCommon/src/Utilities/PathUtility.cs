/*
 * Removes every character the platform rejects in file names or paths, keeping the others in
 * order; on Windows "a:b" becomes "ab" as a file name.
 */
using System.IO;
using System.Linq;

namespace RallaVik.Migration.Common.Utilities
{
    public static class PathUtility
    {
        public static string StripInvalidFileNameChars(string name)
        {
            return new string(name.Where(c => !Path.GetInvalidFileNameChars().Contains(c)).ToArray());
        }

        public static string StripInvalidPathChars(string path)
        {
            return new string(path.Where(c => !Path.GetInvalidPathChars().Contains(c)).ToArray());
        }
    }
}

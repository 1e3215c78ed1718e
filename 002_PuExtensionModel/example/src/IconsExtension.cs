/*
 * Describes an extension called "Icons" and reports the assembly containing this class as its own.
 */
using System.Reflection;
using PuExtension.Model;

namespace PuExtension.IconsExample
{
    public class IconsExtension : PuLibraryExtension
    {
        public override string Name => "Icons";

        public override Assembly GetAssembly() => typeof(IconsExtension).Assembly;
    }
}

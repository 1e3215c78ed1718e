using System;
using System.Runtime.InteropServices;

namespace RallaVik.Migration.Common.UI.Utilities
{
    /// <summary>
    /// Sequential layout keeps X then Y in declaration order, as two consecutive 32-bit integers
    /// for native interop; the XML attributes serialise both as attributes.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential), System.Xml.Serialization.XmlRoot("Point")]
    public struct POINT
    {
        /// <summary>
        /// Specifies the x-coordinate of the point.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public Int32 X;

        /// <summary>
        /// Specifies the y-coordinate of the point.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public Int32 Y;

        public POINT(Int32 x, Int32 y)
        {
            X = x;
            Y = y;
        }
    }
}

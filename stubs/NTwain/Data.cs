// Stand-in for the NTwain library's NTwain.Data namespace (outside code): the TWAIN values and
// identity that VeldeRen's TwainScanController uses. Numbers follow the TWAIN codes.
using System;
using System.Reflection;

namespace NTwain.Data
{
    public enum ReturnCode { Success = 0, Failure = 1 }

    [Flags]
    public enum DataGroups : uint { Image = 2 }

    /// <summary>Only native (in-memory image) transfers are offered by the stand-in sources.</summary>
    public enum XferMech : ushort { Native = 0 }

    public enum PixelType : ushort { BlackWhite = 0, Gray = 1, RGB = 2 }

    public enum BoolType : ushort { False = 0, True = 1 }

    /// <summary>A TWAIN fixed-point number, e.g. a resolution in DPI.</summary>
    public struct TWFix32
    {
        private readonly float mValue;

        private TWFix32(float value)
        {
            mValue = value;
        }

        public static explicit operator TWFix32(float value)
        {
            return new TWFix32(value);
        }

        public static explicit operator float(TWFix32 value)
        {
            return value.mValue;
        }

        public override string ToString()
        {
            return mValue.ToString();
        }
    }

    /// <summary>The identity an application (or source) presents to the TWAIN session.</summary>
    public class TWIdentity
    {
        public DataGroups DataGroup { get; set; }
        public short ProtocolMajor { get; set; }
        public short ProtocolMinor { get; set; }
        public string Manufacturer { get; set; }
        public string ProductFamily { get; set; }
        public string ProductName { get; set; }

        public static TWIdentity CreateFromAssembly(DataGroups supportedGroups, Assembly assembly)
        {
            var name = assembly.GetName().Name;
            return new TWIdentity { DataGroup = supportedGroups, ProtocolMajor = 2, ProtocolMinor = 3, Manufacturer = name, ProductFamily = name, ProductName = name };
        }
    }
}

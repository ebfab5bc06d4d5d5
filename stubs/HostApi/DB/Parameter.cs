// Stand-in for the host application (the host is not on these machines): parameters, their
// built-in names, and the conversion from the host's internal units (feet).
namespace Autodesk.Revit.DB
{
    public enum BuiltInParameter
    {
        CURVE_ELEM_LENGTH,
        FLOOR_ATTR_THICKNESS_PARAM,
        HOST_AREA_COMPUTED,
        STRUCTURAL_FRAME_CUT_LENGTH,
        STRUCTURAL_FRAME_CURVE_LENGTH,
        STRUCTURAL_SECTION_COMMON_HEIGHT,
        STRUCTURAL_SECTION_COMMON_WIDTH
    }

    /// <summary>
    /// Holds a length or area in internal units, or an integer; reading one as the other gives 0.
    /// </summary>
    public class Parameter
    {
        private readonly double m_double;
        private readonly int m_integer;

        internal Parameter(double value)
        {
            m_double = value;
        }

        internal Parameter(int value)
        {
            m_integer = value;
        }

        public bool HasValue => true;

        public double AsDouble() => m_double;

        public int AsInteger() => m_integer;
    }

    public class ForgeTypeId
    {
        internal ForgeTypeId(double unitsPerFoot)
        {
            UnitsPerFoot = unitsPerFoot;
        }

        internal double UnitsPerFoot { get; }
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Meters { get; } = new ForgeTypeId(0.3048);
        public static ForgeTypeId Millimeters { get; } = new ForgeTypeId(304.8);
        public static ForgeTypeId SquareMeters { get; } = new ForgeTypeId(0.3048 * 0.3048);
    }

    public static class UnitUtils
    {
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unit) => value * unit.UnitsPerFoot;

        public static double ConvertToInternalUnits(double value, ForgeTypeId unit) => value / unit.UnitsPerFoot;
    }
}

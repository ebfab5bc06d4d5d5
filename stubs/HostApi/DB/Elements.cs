// Stand-in for the host application (the host is not on these machines): the kinds of
// element that the add-in reads, with what it reads from each.
using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;

namespace Autodesk.Revit.DB
{
    public class CompoundStructure
    {
        private readonly double m_width;

        public CompoundStructure(double width)
        {
            m_width = width;
        }

        public double GetWidth() => m_width;
    }

    public class WallType : ElementType
    {
        private readonly CompoundStructure m_structure;

        public WallType(string name, CompoundStructure structure) : base(BuiltInCategory.OST_Walls, "Basic Wall", name)
        {
            m_structure = structure;
        }

        public CompoundStructure GetCompoundStructure() => m_structure;
    }

    public class Wall : Element
    {
        public Wall(WallType type, Curve curve) : base(BuiltInCategory.OST_Walls, type?.Name)
        {
            TypeElement = type;
            Location = new LocationCurve(curve);
        }

        public WallType WallType => TypeElement as WallType;
    }

    public class FloorType : ElementType
    {
        public FloorType(string name) : base(BuiltInCategory.OST_Floors, "Floor", name)
        {
        }
    }

    public class Floor : Element
    {
        public Floor(FloorType type) : base(BuiltInCategory.OST_Floors, type?.Name)
        {
            TypeElement = type;
        }

        public FloorType FloorType => TypeElement as FloorType;
    }

    public class FamilySymbol : ElementType
    {
        public FamilySymbol(BuiltInCategory category, string familyName, string name) : base(category, familyName, name)
        {
        }
    }

    public class FamilyInstance : Element
    {
        public FamilyInstance(FamilySymbol symbol) : base((BuiltInCategory)symbol.Category.Id.IntegerValue, symbol.Name)
        {
            TypeElement = symbol;
        }

        public FamilySymbol Symbol => TypeElement as FamilySymbol;
        public Element Host { get; set; }
        public Room FromRoom { get; set; }
        public Room ToRoom { get; set; }
    }

    public class View : Element
    {
        public View(string name) : base(name)
        {
        }
    }

    public enum SectionType
    {
        Header,
        Body
    }

    /// <summary>
    /// A schedule whose body section holds the given rows of cell text.
    /// </summary>
    public class ViewSchedule : View
    {
        private readonly TableData m_table;

        public ViewSchedule(string name, IList<string[]> bodyRows) : base(name)
        {
            m_table = new TableData(new TableSectionData(bodyRows));
        }

        public TableData GetTableData() => m_table;
    }

    public class TableData
    {
        private readonly TableSectionData m_body;

        internal TableData(TableSectionData body)
        {
            m_body = body;
        }

        /// <summary>
        /// Any section but the body gives null in this stub; in Revit, a schedule's table data also
        /// has a header section.
        /// </summary>
        public TableSectionData GetSectionData(SectionType section) => section == SectionType.Body ? m_body : null;
    }

    public class TableSectionData
    {
        private readonly IList<string[]> m_rows;

        internal TableSectionData(IList<string[]> rows)
        {
            m_rows = rows;
        }

        public int NumberOfRows => m_rows.Count;
        public int NumberOfColumns => m_rows.Count == 0 ? 0 : m_rows[0].Length;

        public string GetCellText(int row, int column) => column < m_rows[row].Length ? m_rows[row][column] : "";
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : Element
    {
        public Room(string name, string number) : base(BuiltInCategory.OST_Rooms, name)
        {
            Number = number;
        }

        public string Number { get; }

        /// <summary>
        /// Area in square feet; zero for a room that is not placed.
        /// </summary>
        public double Area { get; set; }
        public double Perimeter { get; set; }

        public Level Level => Document?.GetElement(LevelId) as Level;
    }

    public class Stairs : Element
    {
        public Stairs(string name) : base(BuiltInCategory.OST_Stairs, name)
        {
        }
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class Pipe : Element
    {
        /// <summary>
        /// A pipe here has no category, so category filters never match it; in Revit, every pipe
        /// belongs to the Pipes category.
        /// </summary>
        public Pipe(ElementType type, Curve curve) : base(type?.Name)
        {
            TypeElement = type;
            Location = new LocationCurve(curve);
        }

        public Level ReferenceLevel => Document?.GetElement(LevelId) as Level;
    }
}

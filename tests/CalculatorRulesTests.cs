using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Calculators;
using RevitEstimate.Commands;
using RevitEstimate.Models;
using Xunit;
using static HostExample.SampleModel;

namespace RevitEstimate.Tests
{
    public class CalculatorRulesTests
    {
        /// <summary>
        /// Type elements are filtered out, so sizes kept on an ElementType count only when an
        /// instance points to that type.
        /// </summary>
        private static List<Element> Instances(Document doc) => new FilteredElementCollector(doc).WhereElementIsNotElementType().ToList();

        [Theory]
        [InlineData("instance", "2.50", "1.50")]
        [InlineData("type", "2.50", "1.50")]
        [InlineData("boundingBox", "3.50", "2.50")]
        [InlineData("none", "2.00", "2.00")]
        public void FootingSize_FallsBackFromInstanceToTypeToBoundingBoxToDefault(string source, string length, string width)
        {
            var doc = new Document();
            var type = new ElementType(BuiltInCategory.OST_StructuralFoundation, "Footing", "F1");
            var footing = new Element(BuiltInCategory.OST_StructuralFoundation, "F1") { TypeElement = type };
            // Chooses where the Length and Width parameters live: on the instance, on its type, or
            // nowhere (null), in which case the two SetParameter calls are skipped.
            Element holder = source == "instance" ? footing : source == "type" ? type : null;
            holder?.SetParameter("Length", Ft(2.0));
            holder?.SetParameter("Width", Ft(1.0));
            // A footprint of 3 by 2 for the bounding-box case; the other cases have no box, so
            // only the default can apply when no parameter is set.
            if (source == "boundingBox") footing.SetBoundingBox(Point(0, 0, -1.5), Point(3, 2, -1.1));
            doc.Add(footing);

            // Single() also asserts that a single footing yields exactly one row. In the expected
            // values, every size taken from the model shows 0.5 more than its source (2.0 gives
            // 2.50, a 3 by 2 box gives 3.50 by 2.50), while with no source the row shows 2.00 by
            // 2.00.
            var row = new Item01Calculator().Calculate(Instances(doc), out double total).Single();

            Assert.Equal(length, row.Length);
            Assert.Equal(width, row.Width);
        }

        [Theory]
        [InlineData(0.6, 3.15, 6.15, "GF", "2.55")]
        [InlineData(3.15, 6.15, 6.15, "FF", "3.00")]
        // With the first floor switched off the second floor starts at the ground floor slab.
        [InlineData(3.15, 6.15, -8888.0, "SF", "6.00")]
        public void Column_IsMappedToTheFloorBandOfItsMidHeight(double bottom, double top, double firstFloorSlabTop, string floor, string height)
        {
            var doc = new Document();
            var column = new Element(BuiltInCategory.OST_StructuralColumns, "C1");
            column.SetBoundingBox(Point(0, 0, bottom), Point(0.3, 0.3, top));
            doc.Add(column);

            // In the first case the height 2.55 is simply top minus bottom (3.15 − 0.6). In the
            // last case, with the first-floor slab at -8888, the column reports 6.00 instead of
            // its own span of 3.00.
            var row = new Item17Calculator(new ProjectLevels { FirstFloorSlabTop = firstFloorSlabTop }).Calculate(Instances(doc), out double total).Single();

            Assert.Contains("(" + floor + ")", row.ItemOfWork);
            Assert.Equal(height, row.Length);
        }

        [Fact]
        public void FootingAndColumnSizes_FallBackToTheirTypeParameters()
        {
            var doc = new Document();
            var footingType = new ElementType(BuiltInCategory.OST_StructuralFoundation, "Footing", "F1");
            footingType.SetParameter("Length", Ft(2.5));
            footingType.SetParameter("Width", Ft(1.0));
            doc.Add(new Element(BuiltInCategory.OST_StructuralFoundation, "F1") { TypeElement = footingType });
            var columnType = new ElementType(BuiltInCategory.OST_StructuralColumns, "Column", "C1");
            columnType.SetParameter("B", Ft(0.3));
            columnType.SetParameter("D", Ft(0.45));
            var column = new Element(BuiltInCategory.OST_StructuralColumns, "C1") { TypeElement = columnType };
            column.SetBoundingBox(Point(0, 0, 0.6), Point(0.3, 0.45, 3.15));
            doc.Add(column);

            // PCC 2.8 x 1.3 m, concrete 2.5 x 1.0 x 0.4 m, formwork on 2 x (2.5 + 1.0) m of faces 0.4 m deep.
            Assert.Equal("2.80", new Item03Calculator().Calculate(Instances(doc), out _)[0].Length);
            // Qty 1.00 is the product of the three concrete sizes in the comment above.
            Assert.Equal("1.00", new Item04Calculator().Calculate(Instances(doc), out _)[0].Qty);
            new Item05Calculator().Calculate(Instances(doc), out double footingFormwork);
            // 2 × (2.5 + 1.0) × 0.4 = 2.8.
            Assert.Equal(2.8, footingFormwork, 6);
            // Column formwork: perimeter 2 x (0.3 + 0.45) m over the 2.55 m from plinth to slab top.
            new Item47Calculator().Calculate(Instances(doc), out double columnFormwork);
            // The instance has no B or D of its own, so the sizes come from the column type's
            // parameters.
            Assert.Equal(1.5 * 2.55, columnFormwork, 6);
        }

        [Fact]
        public void InPlaceWallsAndFloorsAndLegacyStairs_AreLeftOutOfTheWallAndFloorItems()
        {
            var items = new[] { "18", "19", "20", "22", "23", "24", "48", "52" };
            var doc = Build();
            // The totals are captured before the in-place wall, in-place floor and sketched stair
            // are added, so the comparison below shows whether those additions change anything.
            var totals = CivilEstimateCommand.BuildRows(doc).Where(r => items.Contains(r.SNo)).Select(r => r.Qty).ToList();
            doc.Add(new FamilyInstance(new FamilySymbol(BuiltInCategory.OST_Walls, "In-place Wall", "Wall 1")));
            doc.Add(new FamilyInstance(new FamilySymbol(BuiltInCategory.OST_Floors, "In-place Floor", "Floor 1")));
            doc.Add(new Element(BuiltInCategory.OST_Stairs, "Sketched Stair"));

            var rows = CivilEstimateCommand.BuildRows(doc);

            // The Qty strings are compared as ordered sequences, so every listed item must keep
            // both its value and its position.
            Assert.Equal(totals, rows.Where(r => items.Contains(r.SNo)).Select(r => r.Qty));
        }

        /// <summary>
        /// Pairs each room-based calculator with a room name that its rows are expected to mention.
        /// </summary>
        public static IEnumerable<object[]> RoomItems() => new[]
        {
            new object[] { new Item25Calculator(), "Open Area" }, new object[] { new Item26Calculator(), "Stilt" },
            new object[] { new Item27Calculator(), "Bed Room" }, new object[] { new Item28Calculator(), "Toilet" },
            new object[] { new Item29Calculator(), "Toilet" }, new object[] { new Item44Calculator(), "Bed Room" },
            new object[] { new Item45Calculator(), "Bed Room" }, new object[] { new Item53Calculator(), "Toilet" }
        };

        [Theory]
        [MemberData(nameof(RoomItems))]
        public void Room_OnTheFirstFloorLevel_IsFiledUnderTheFirstFloor(IItemCalculator calculator, string roomName)
        {
            var doc = new Document();
            var firstFloor = doc.Add(new Level("First Floor", Ft(3.15)));
            AddRoom(doc, firstFloor, roomName, "101", 0, 0, 3, 2);

            var rows = calculator.Calculate(Instances(doc), out double total);

            // The floor label is expected right after the room name, as in "Toilet (FF)".
            Assert.Contains(rows, r => r.ItemOfWork.Contains(roomName + " (FF)"));
        }

        [Fact]
        public void Openings_AreDeductedOnlyFromWallSegmentsThatWerePlastered()
        {
            var doc = new Document();
            var doorType = new FamilySymbol(BuiltInCategory.OST_Doors, "Door", "900 x 2100");
            doorType.SetParameter("Width", Ft(0.9));
            doorType.SetParameter("Height", Ft(2.1));
            foreach (var (width, length) in new[] { (0.23, 5.0), (0.115, 4.0) })
            {
                // Two walls of 5 m and 4 m, both running from 0.6 up to 3.15, so each is 2.55
                // high.
                var wall = new Wall(new WallType("W", new CompoundStructure(Ft(width))), new Curve(Point(0, 0, 0.6), Point(length, 0, 0.6)));
                wall.SetBoundingBox(Point(0, 0, 0.6), Point(length, width, 3.15));
                doc.Add(wall);
                var door = new FamilyInstance(doorType) { Host = wall };
                // The box is 0.9 wide and 2.1 high (0.6 to 2.7), matching the Width and Height
                // parameters on the door type.
                door.SetBoundingBox(Point(1, 0, 0.6), Point(1.9, width, 2.7));
                doc.Add(door);
            }

            // Outer plaster: only the 230 mm wall, less its door.
            new Item22Calculator().Calculate(Instances(doc), out double outer);
            // 12.75 − 1.89 = 10.86.
            Assert.Equal(5 * 2.55 - 0.9 * 2.1, outer, 6);
            // Inner plaster: the 115 mm wall on both sides, and its door deducted twice.
            var rows = new Item23Calculator().Calculate(Instances(doc), out double inner);
            // 12.75 + 20.4 − 1.89 − 3.78 = 27.48; the 230 mm wall's inner face and both faces of
            // the 115 mm wall are plastered.
            Assert.Equal(5 * 2.55 + 2 * 4 * 2.55 - 0.9 * 2.1 - 2 * 0.9 * 2.1, inner, 6);
            // Counts the deduction rows after the DEDUCTIONS heading. There are two, one per door,
            // even though the 115 mm wall's door is deducted twice in the total.
            Assert.Equal(2, rows.SkipWhile(r => !r.ItemOfWork.Contains("DEDUCTIONS")).Count(r => r.ItemOfWork.Contains("Deduct Plaster")));
        }

        public static IEnumerable<object[]> AsPerDrawingItems() => new[]
        {
            new object[] { new Item16Calculator() }, new object[] { new Item30Calculator() }, new object[] { new Item38Calculator() },
            new object[] { new Item50Calculator() }, new object[] { new Item51Calculator() }, new object[] { new Item56Calculator() }
        };

        [Theory]
        [MemberData(nameof(AsPerDrawingItems))]
        public void DrawingItems_AlwaysGiveOneZeroRow(IItemCalculator calculator)
        {
            // Even with the full sample model, each of these calculators returns one row with a
            // zero total.
            var row = calculator.Calculate(Instances(Build()), out double total).Single();

            Assert.Equal("0.00", row.Qty);
            Assert.Equal(0, total);
        }

        [Fact]
        public void EmptyModel_GivesEveryItemAZeroTotal()
        {
            var rows = CivilEstimateCommand.BuildRows(new Document());

            // Rows with a non-empty SNo are item headings; the rows without one are their detail
            // lines.
            var headings = rows.Where(r => !string.IsNullOrEmpty(r.SNo)).ToList();
            Assert.Equal(57, headings.Count);
            Assert.All(headings, h => Assert.Equal("0.00", h.Qty));
            // Item 2 says the document is missing, item 3 has no rows, item 5 has its placeholder.
            Assert.Contains("Document reference missing", rows[rows.IndexOf(headings[1]) + 1].ItemOfWork);
            // Assert.Same shows that the row straight after item 3's heading is item 4's heading.
            Assert.Same(headings[3], rows[rows.IndexOf(headings[2]) + 1]);
            Assert.Contains("No foundations found", rows[rows.IndexOf(headings[4]) + 1].ItemOfWork);
        }
    }
}

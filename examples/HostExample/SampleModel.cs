/*
 * Builds the sample building: two levels, an outer brick wall and a partition, a footing, a
 * column, two beams, a slab, three rooms, a door and window hosted by the outer wall, a pipe and a
 * water closet. Every element is placed on the ground level. Sizes and positions are written in
 * metres and turned into internal feet by Ft and Point. Place sets each element's level and box
 * before Document.Add gives it an id, and Add also adds the element's type the first time it
 * appears.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Plumbing;

namespace HostExample
{
    /// <summary>
    /// A small two-storey building in the host's stand-in, measured in metres and stored in the
    /// host's internal feet.
    /// </summary>
    public static class SampleModel
    {
        /// <summary>
        /// Divides by 0.3048 through UnitUtils, so 3.15 m gives about 10.335 ft.
        /// </summary>
        public static double Ft(double metres) => UnitUtils.ConvertToInternalUnits(metres, UnitTypeId.Meters);

        public static XYZ Point(double x, double y, double z) => new XYZ(Ft(x), Ft(y), Ft(z));

        public static T Place<T>(Document doc, T element, Level level, double x0, double y0, double z0, double x1, double y1, double z1) where T : Element
        {
            element.LevelId = level.Id;
            element.SetBoundingBox(Point(x0, y0, z0), Point(x1, y1, z1));
            return doc.Add(element);
        }

        public static Room AddRoom(Document doc, Level level, string name, string number, double x0, double y0, double x1, double y1)
        {
            // Area and perimeter come from the plan rectangle: the bed room, 4 by 3 m, gets 12 m²
            // (about 129.17 sq ft) and 14 m (about 45.93 ft).
            var room = new Room(name, number)
            {
                Area = UnitUtils.ConvertToInternalUnits((x1 - x0) * (y1 - y0), UnitTypeId.SquareMeters),
                Perimeter = Ft(2 * ((x1 - x0) + (y1 - y0)))
            };
            // Every room's box rises from 0.6 m, the top of the plinth beam and the foot of the
            // walls, to 3.15 m, the slab top.
            return Place(doc, room, level, x0, y0, 0.6, x1, y1, 3.15);
        }

        public static Document Build()
        {
            var doc = new Document();
            Level ground = doc.Add(new Level("Ground Floor", 0.0));
            doc.Add(new Level("First Floor", Ft(3.15)));

            var brick = new WallType("230 Brick", new CompoundStructure(Ft(0.23)));
            var partition = new WallType("115 Partition", new CompoundStructure(Ft(0.115)));
            // The box runs from y = -0.115 to 0.115, which is 0.23 m centred on the wall line at y
            // = 0 and matches the brick width; the partition below is 0.115 m centred on y = 4 in
            // the same way.
            Wall outer = Place(doc, new Wall(brick, new Curve(Point(0, 0, 0.6), Point(10, 0, 0.6))), ground, 0, -0.115, 0.6, 10, 0.115, 3.15);
            Place(doc, new Wall(partition, new Curve(Point(0, 4, 0.6), Point(6, 4, 0.6))), ground, 0, 3.9425, 0.6, 6, 4.0575, 3.15);

            // The footing is 1.5 m square and 0.4 m deep, from -1.5 to -1.1 m, and the column
            // rises from the footing's top at -1.1 m to 3.15 m.
            Element footing = Place(doc, new Element(BuiltInCategory.OST_StructuralFoundation, "Footing 1500"), ground, 0, 0, -1.5, 1.5, 1.5, -1.1);
            footing.SetParameter("Length", Ft(1.5));
            footing.SetParameter("Width", Ft(1.5));
            Element column = Place(doc, new Element(BuiltInCategory.OST_StructuralColumns, "Column 300x300"), ground, 0, 0, -1.1, 0.3, 0.3, 3.15);
            column.SetParameter("b", Ft(0.3));
            column.SetParameter("h", Ft(0.3));
            Element plinthBeam = Place(doc, new Element(BuiltInCategory.OST_StructuralFraming, "Plinth Beam 230x300"), ground, 0, 0, 0.3, 10, 0.23, 0.6);
            plinthBeam.Location = new LocationCurve(new Curve(Point(0, 0, 0.6), Point(10, 0, 0.6)));
            Element beam = Place(doc, new Element(BuiltInCategory.OST_StructuralFraming, "Beam 230x450"), ground, 0, 0, 2.7, 4, 0.23, 3.15);
            beam.Location = new LocationCurve(new Curve(Point(0, 0, 3.15), Point(4, 0, 3.15)));
            // Both beams are 0.23 m wide; the upper beam is 0.45 m deep and the plinth beam 0.3 m,
            // matching the heights of their boxes.
            foreach (Element framing in new[] { plinthBeam, beam })
            {
                framing.SetParameter("b", Ft(0.23));
                framing.SetParameter("h", Ft(framing == beam ? 0.45 : 0.3));
            }

            // The slab covers the 10 by 4 m plan, so its computed area is 40 m², and its 0.15 m
            // thickness matches the box from 3.0 to 3.15 m.
            Floor slab = Place(doc, new Floor(new FloorType("Slab 150")), ground, 0, 0, 3.0, 10, 4, 3.15);
            slab.SetParameter(BuiltInParameter.HOST_AREA_COMPUTED, UnitUtils.ConvertToInternalUnits(40, UnitTypeId.SquareMeters));
            slab.SetParameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM, Ft(0.15));

            Room bedRoom = AddRoom(doc, ground, "Bed Room", "1", 0, 0, 4, 3);
            AddRoom(doc, ground, "Kitchen", "2", 4, 0, 7, 3);
            AddRoom(doc, ground, "Toilet", "3", 7, 0, 9, 2);

            var doorType = new FamilySymbol(BuiltInCategory.OST_Doors, "Single Flush", "900 x 2100");
            doorType.SetParameter("Width", Ft(0.9));
            doorType.SetParameter("Height", Ft(2.1));
            var windowType = new FamilySymbol(BuiltInCategory.OST_Windows, "Fixed", "1200 x 1500");
            windowType.SetParameter("Width", Ft(1.2));
            windowType.SetParameter("Height", Ft(1.5));
            // The door box is 0.9 by 2.1 m and the window box 1.2 by 1.5 m, matching their types;
            // only the door names a room.
            Place(doc, new FamilyInstance(doorType) { Host = outer, ToRoom = bedRoom }, ground, 1, -0.115, 0.6, 1.9, 0.115, 2.7);
            Place(doc, new FamilyInstance(windowType) { Host = outer }, ground, 5, -0.115, 1.5, 6.2, 0.115, 3.0);

            var pipeType = new ElementType("Pipe Types", "CPVC");
            // The pipe runs 5 m along x = 7 at 0.6 m, so its box is flat; the closet at 7.5–8 by
            // 0.5–1 m lies inside the toilet's plan.
            Place(doc, new Pipe(pipeType, new Curve(Point(7, 0, 0.6), Point(7, 5, 0.6))), ground, 7, 0, 0.6, 7, 5, 0.6);
            var closet = new FamilySymbol(BuiltInCategory.OST_PlumbingFixtures, "Water Closet", "Wall Hung");
            Place(doc, new FamilyInstance(closet), ground, 7.5, 0.5, 0.6, 8, 1, 1.0);
            return doc;
        }
    }
}

/*
 * Estimates column formwork area split by floor band. Each column's bounding-box height is clipped
 * to every band built from the project levels. Each overlap above 0.05 m becomes a row of
 * perimeter times clipped height. The bands come from TopOfPlinth and SlabTop plus the optional
 * upper levels, each starting at the previous band's top. A placeholder row is added when nothing
 * qualifies, and an empty collector returns no rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item47Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item47Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            var floors = new List<FloorLevelInfo>();
            // The GF band always exists. Each optional level adds a band starting at the top of
            // the last band added. A level equal to -8888 or 0 is skipped.
            floors.Add(new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop });
            double nextBottom = _levels.SlabTop;

            if (_levels.FirstFloorSlabTop != -8888 && _levels.FirstFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "FF", BottomZ = nextBottom, TopZ = _levels.FirstFloorSlabTop });
                nextBottom = _levels.FirstFloorSlabTop;
            }
            if (_levels.SecondFloorSlabTop != -8888 && _levels.SecondFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "SF", BottomZ = nextBottom, TopZ = _levels.SecondFloorSlabTop });
                nextBottom = _levels.SecondFloorSlabTop;
            }
            if (_levels.ThirdFloorSlabTop != -8888 && _levels.ThirdFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "TF", BottomZ = nextBottom, TopZ = _levels.ThirdFloorSlabTop });
                nextBottom = _levels.ThirdFloorSlabTop;
            }
            if (_levels.TerraceRoofTop != -8888 && _levels.TerraceRoofTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = nextBottom, TopZ = _levels.TerraceRoofTop });
            }

            // Both the structural and the architectural column categories are accepted. Elements
            // without a category are dropped.
            var structuralColumns = collector.Where(e =>
                e.Category != null &&
                (e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns ||
                 e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns)
            ).ToList();

            foreach (var col in structuralColumns)
            {
                // Passing null requests the model bounding box rather than one for a particular
                // view. Elements that have no box are skipped.
                BoundingBoxXYZ bb = col.get_BoundingBox(null);
                if (bb == null) continue;

                // Bounding-box Z values are in internal feet. Converting them to metres lets them
                // be compared directly with the level values.
                double colLowerZ = UnitUtils.ConvertFromInternalUnits(bb.Min.Z, UnitTypeId.Meters);
                double colUpperZ = UnitUtils.ConvertFromInternalUnits(bb.Max.Z, UnitTypeId.Meters);

                // Exclude columns lying entirely below the top of plinth
                if (colUpperZ <= _levels.TopOfPlinth) continue;

                // Calculate clipped heights for each floor traversed
                foreach (var fl in floors)
                {
                    // This is the overlap of the column's span with the band. Example: a column
                    // from 0.00 to 6.45 m, with GF 0.45..3.45 and FF 3.45..6.45, gives 3.00 m in
                    // each band. A band wholly above or below the column gives a negative height
                    // and no row.
                    double clampedLower = Math.Max(colLowerZ, fl.BottomZ);
                    double clampedUpper = Math.Min(colUpperZ, fl.TopZ);
                    double clippedHeight = clampedUpper - clampedLower;

                    // Example: a column reaching 30 mm into the band above adds no row there.
                    if (clippedHeight > 0.05) // ignore sliver overlaps
                    {
                        // Nominal RC Column Dimensions: 300mm x 300mm
                        double colB = 0.3; // width
                        double colD = 0.3; // depth

                        // Query parameter B or D if available on columns, then on their type
                        var colType = col.Document.GetElement(col.GetTypeId());
                        // The lookup order is instance B, instance Width, type B, then type Width.
                        // The first parameter found is used even if it holds no value, in which
                        // case the 0.3 m default stays. The size is read again for every band the
                        // column crosses.
                        var pB = col.LookupParameter("B") ?? col.LookupParameter("Width") ?? colType?.LookupParameter("B") ?? colType?.LookupParameter("Width");
                        var pD = col.LookupParameter("D") ?? col.LookupParameter("Depth") ?? colType?.LookupParameter("D") ?? colType?.LookupParameter("Depth");
                        if (pB != null && pB.HasValue) colB = UnitUtils.ConvertFromInternalUnits(pB.AsDouble(), UnitTypeId.Meters);
                        if (pD != null && pD.HasValue) colD = UnitUtils.ConvertFromInternalUnits(pD.AsDouble(), UnitTypeId.Meters);

                        // Formwork covers all four faces, so the area is perimeter times height.
                        // Example: 0.3 by 0.3 m over 3.00 m gives 1.20 x 3.00 = 3.60 sqm.
                        double perimeter = 2.0 * (colB + colD);
                        double qty = perimeter * clippedHeight;

                        totalQty += qty;
                        rows.Add(new EstimateRowModel
                        {
                            SNo = "",
                            ItemOfWork = $"   -> Superstructure Column Shuttering ({fl.Name}): {col.Name} [ID: {col.Id}]",
                            NosOfFlats = "1",
                            NosOfInstance = "1",
                            Length = perimeter.ToString("F2"),
                            Width = "",
                            HeightDepth = clippedHeight.ToString("F2"),
                            Qty = qty.ToString("F2"),
                            Unit = "Sqm",
                            Remarks = $"Superstructure column formwork in {fl.Name} (Perimeter={perimeter:F2}m x H={clippedHeight:F2}m)."
                        });
                    }
                }
            }

            // The placeholder row is added only when no column produced an overlap, and totalQty
            // stays 0.
            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No superstructure columns found for Item 47]",
                    NosOfFlats = "-",
                    NosOfInstance = "0",
                    Length = "-",
                    Width = "-",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "Sqm",
                    Remarks = "No elements detected."
                });
            }

            return rows;
        }

        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
            public double Height => Math.Abs(TopZ - BottomZ);
        }
    }
}

/*
 * Measures terrace waterproofing as the area of the two highest floor elements in the model.
 * Floors are ranked by GetFloorElevation, and each of the top two with a positive area becomes one
 * row, with its area added to totalQty. Unlike the slab and beam calculators, it uses no
 * ProjectLevels bands. A placeholder row covers both a model with no floors and top floors that
 * lack area.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item52Calculator : IItemCalculator
    {
        private ProjectLevels _levels;

        public Item52Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            // An empty collector has no document and returns an empty list with totalQty 0.
            var doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            var floors = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors).OfType<Floor>().ToList();
            // This returns early so the ranking below always has at least one floor.
            if (floors.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No floors found for Item 52 Waterproofing]",
                    NosOfFlats = "-",
                    NosOfInstance = "0",
                    Length = "-",
                    Width = "-",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "Sqm",
                    Remarks = "No elements detected."
                });
                return rows;
            }

            // OrderByDescending is stable, so floors at equal elevation keep their collector
            // order.
            var floorElevations = floors.Select(f => new { Floor = f, Z = GetFloorElevation(doc, f) })
                                        .OrderByDescending(x => x.Z)
                                        .ToList();

            // Exactly the two highest floors are taken, even when they sit on the same level. With
            // slabs at 12.0, 9.0 and 9.0, the chosen slabs are the 12.0 one and the first 9.0 one.
            // A model with one floor yields one candidate.
            var topFloors = floorElevations.Take(2).ToList();

            foreach (var fe in topFloors)
            {
                var floor = fe.Floor;
                Parameter areaParam = floor.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED) ?? floor.LookupParameter("Area");
                double area = areaParam != null && areaParam.HasValue
                    ? UnitUtils.ConvertFromInternalUnits(areaParam.AsDouble(), UnitTypeId.SquareMeters)
                    : 0.0;

                // A top floor with no area is skipped and is not replaced by the next-highest
                // floor, so zero or one row may result.
                if (area <= 0) continue;

                totalQty += area;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Waterproofing (Brick bat coba) on Terrace/Mumty Slab: {floor.Name} [ID: {floor.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = area.ToString("F2"),
                    Width = "",
                    HeightDepth = "",
                    Qty = area.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Waterproofing treatment restricted to Mumty level & top-most slab (Z={fe.Z:F2}m)."
                });
            }

            // This is reached only when both chosen floors had no usable area.
            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No valid terrace/mumty slabs found for Item 52]",
                    NosOfFlats = "-",
                    NosOfInstance = "0",
                    Length = "-",
                    Width = "-",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "Sqm",
                    Remarks = "No matching slabs detected."
                });
            }

            return rows;
        }

        /// <summary>
        /// Ranks by the bounding-box bottom (Min.Z), not the midpoint used for the slab centering
        /// bands. It falls back to the level's elevation and then to 0.0, all in metres.
        /// </summary>
        private double GetFloorElevation(Document doc, Floor floor)
        {
            BoundingBoxXYZ bb = floor.get_BoundingBox(null);
            if (bb != null)
            {
                return UnitUtils.ConvertFromInternalUnits(bb.Min.Z, UnitTypeId.Meters);
            }
            var levelId = floor.LevelId;
            if (levelId != ElementId.InvalidElementId && levelId != null)
            {
                var lvl = doc.GetElement(levelId) as Level;
                if (lvl != null)
                    return UnitUtils.ConvertFromInternalUnits(lvl.Elevation, UnitTypeId.Meters);
            }
            return 0.0;
        }
    }
}

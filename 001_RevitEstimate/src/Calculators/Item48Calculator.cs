/*
 * Prices centering for suspended floor and roof slabs by turning each floor element's soffit area
 * into one estimate row. Calculate first builds elevation bands in metres from the ProjectLevels
 * values. It then places each floor in a band by the floor's bounding-box mid-height, skips floors
 * that are unmatched and below plinth top, and labels the rest with the band name or
 * "Superstructure". Areas are summed into totalQty. A placeholder row is returned when no floor
 * qualifies.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item48Calculator : IItemCalculator
    {
        /// <summary>
        /// Slab-top elevations used to build the level bands; the constructor always sets it, so it
        /// is never null.
        /// </summary>
        private ProjectLevels _levels;

        /// <summary>
        /// A null argument falls back to a default ProjectLevels, so the calculator can run without
        /// configured levels.
        /// </summary>
        public Item48Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            // The document comes from the first element, so an empty collector returns an empty
            // list with totalQty 0 and no placeholder row.
            var doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            var floorLevels = new List<FloorLevelInfo>();
            // The ground-floor band always exists and runs from plinth top to the ground slab top.
            floorLevels.Add(new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop });
            // Each later band starts at the top of the last band that was added. A skipped level
            // leaves currentZ unchanged: with SlabTop 3.0, first floor 0 and second floor 9.0, the
            // SF band runs from 3.0 to 9.0.
            double currentZ = _levels.SlabTop;
            if (_levels.FirstFloorSlabTop != -8888.0 && _levels.FirstFloorSlabTop != 0) { floorLevels.Add(new FloorLevelInfo { Name = "FF", BottomZ = currentZ, TopZ = _levels.FirstFloorSlabTop }); currentZ = _levels.FirstFloorSlabTop; }
            if (_levels.SecondFloorSlabTop != -8888.0 && _levels.SecondFloorSlabTop != 0) { floorLevels.Add(new FloorLevelInfo { Name = "SF", BottomZ = currentZ, TopZ = _levels.SecondFloorSlabTop }); currentZ = _levels.SecondFloorSlabTop; }
            if (_levels.ThirdFloorSlabTop != -8888.0 && _levels.ThirdFloorSlabTop != 0) { floorLevels.Add(new FloorLevelInfo { Name = "TF", BottomZ = currentZ, TopZ = _levels.ThirdFloorSlabTop }); currentZ = _levels.ThirdFloorSlabTop; }
            // The terrace band does not update currentZ because it is the last band.
            if (_levels.TerraceRoofTop != -8888.0 && _levels.TerraceRoofTop != 0) { floorLevels.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = currentZ, TopZ = _levels.TerraceRoofTop }); }

            var floors = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors).OfType<Floor>().ToList();
            foreach (var floor in floors)
            {
                var bb = floor.get_BoundingBox(null);
                if (bb == null) continue;
                // floorZ is in metres, so the band tests below treat the ProjectLevels values as
                // metres too.
                double floorZ = UnitUtils.ConvertFromInternalUnits((bb.Min.Z + bb.Max.Z) / 2.0, UnitTypeId.Meters);
                // The ±0.5 m tolerance makes neighbouring bands overlap, and the first (lower)
                // band wins. With SlabTop 3.0, a floor centred at 3.3 falls in GF because 3.3 <=
                // 3.5.
                var matchingLevel = floorLevels.FirstOrDefault(f => floorZ >= f.BottomZ - 0.5 && floorZ <= f.TopZ + 0.5);
                // An unmatched floor is dropped only below plinth top. An unmatched floor above it
                // is kept as "Superstructure", while a matched floor up to 0.5 m under plinth top
                // stays in GF.
                if (matchingLevel == null && floorZ < _levels.TopOfPlinth) continue;

                var levelLabel = matchingLevel != null ? matchingLevel.Name : "Superstructure";

                // Soffit area (bottom centering)
                Parameter areaParam = floor.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED) ?? floor.LookupParameter("Area");
                // Uses the computed host area first and the "Area" parameter by name second; a
                // missing or valueless parameter gives 0.
                double soffitArea = areaParam != null && areaParam.HasValue
                    ? UnitUtils.ConvertFromInternalUnits(areaParam.AsDouble(), UnitTypeId.SquareMeters)
                    : 0.0;
                // Zero or negative areas add no row and nothing to totalQty.
                if (soffitArea <= 0) continue;

                double qty = soffitArea;
                totalQty += qty;
                // The Length column carries the area itself, with Width and Height left blank, so
                // Qty equals Length.
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Centering for Suspended Slab/Roof ({levelLabel}): {floor.Name} [ID: {floor.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = soffitArea.ToString("F2"),
                    Width = "",
                    HeightDepth = "",
                    Qty = qty.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Suspended floor/roof centering area in {levelLabel} level."
                });
            }

            // The row count is checked rather than the floor count, so a model whose floors were
            // all skipped still gets this zero-quantity row.
            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No suspended floors/roofs found for Item 48]",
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

        /// <summary>
        /// An elevation band in metres with the label that is shown in the row text.
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
        }
    }
}

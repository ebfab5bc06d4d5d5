/*
 * Estimates flush door shutter area for each door among the given elements as width times height.
 * Each door is labelled by the floor band that contains the centre of its bounding box. Width and
 * height come from type or instance parameters, with Rough Width and Rough Height as second
 * choices and 1.0 m by 2.1 m as defaults. One row per door is added and summed into totalQty, and
 * a placeholder row is returned when no door was counted.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item32Calculator : IItemCalculator
    {
        private ProjectLevels _levels;

        public Item32Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();

            var doc = collector.FirstOrDefault()?.Document;
            // An empty element list returns no rows at all, not even the placeholder.
            if (doc == null) return rows;

            var floorLevels = new List<FloorLevelInfo>();
            // Bands as in the other calculators: GF runs from plinth top to slab top, and each
            // later level not equal to -8888 or 0 stacks on the previous top. Example: with
            // SlabTop 3 and only TerraceRoofTop set to 6, the list is GF, then Terrace 3..6.
            floorLevels.Add(new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop });
            double currentBottom = _levels.SlabTop;
            if (_levels.FirstFloorSlabTop != -8888 && _levels.FirstFloorSlabTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo { Name = "FF", BottomZ = currentBottom, TopZ = _levels.FirstFloorSlabTop });
                currentBottom = _levels.FirstFloorSlabTop;
            }
            if (_levels.SecondFloorSlabTop != -8888 && _levels.SecondFloorSlabTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo { Name = "SF", BottomZ = currentBottom, TopZ = _levels.SecondFloorSlabTop });
                currentBottom = _levels.SecondFloorSlabTop;
            }
            if (_levels.ThirdFloorSlabTop != -8888 && _levels.ThirdFloorSlabTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo { Name = "TF", BottomZ = currentBottom, TopZ = _levels.ThirdFloorSlabTop });
                currentBottom = _levels.ThirdFloorSlabTop;
            }
            if (_levels.TerraceRoofTop != -8888 && _levels.TerraceRoofTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = currentBottom, TopZ = _levels.TerraceRoofTop });
            }

            // Only door instances are taken; windows in the element list are ignored here, unlike
            // in the frame calculation.
            var doors = collector
                .Where(e => e is FamilyInstance && e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)
                .Cast<FamilyInstance>()
                .ToList();

            foreach (var door in doors)
            {
                var bbox = door.get_BoundingBox(null);
                // Doors without a bounding box are skipped and add nothing to the total.
                if (bbox == null) continue;

                double doorZ = UnitUtils.ConvertFromInternalUnits((bbox.Min.Z + bbox.Max.Z) / 2.0, UnitTypeId.Meters);
                // The first band that holds the centre within 0.5 m wins; a centre outside all
                // bands is labelled GF.
                var floor = floorLevels.FirstOrDefault(f => doorZ >= (f.BottomZ - 0.5) && doorZ <= (f.TopZ + 0.5)) ?? floorLevels.First();

                double width = GetDimensionFromTypeOrInstance(door, "Width");
                // Falls back to Rough Width, then to 1.0 m, when earlier lookups return 0; height
                // follows with Rough Height and then 2.1 m.
                if (width == 0) width = GetDimensionFromTypeOrInstance(door, "Rough Width");
                if (width == 0) width = 1.0; // Standard default

                double height = GetDimensionFromTypeOrInstance(door, "Height");
                if (height == 0) height = GetDimensionFromTypeOrInstance(door, "Rough Height");
                if (height == 0) height = 2.1; // Standard default

                // Example: a 0.9 x 2.1 m door adds 1.89 sqm, and its row shows Length 0.90 and
                // HeightDepth 2.10.
                double areaSqM = width * height;
                totalQty += areaSqM;

                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> 35mm Flush Door Shutter ({floor.Name}): {door.Name} [ID: {door.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = $"{width:F2}",
                    Width = "",
                    HeightDepth = $"{height:F2}",
                    Qty = $"{areaSqM:F2}",
                    Unit = "Sqm",
                    Remarks = $"35mm thick decorative flush door shutter area ({width:F2}m x {height:F2}m) with stainless steel hinges."
                });
            }

            // Reached when there are no doors or when none has a bounding box.
            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No Doors found for Item 32 Flush Door Shutters]",
                    NosOfFlats = "-",
                    NosOfInstance = "0",
                    Length = "-",
                    Width = "-",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "-",
                    Remarks = "No elements detected."
                });
            }

            return rows;
        }

        /// <summary>
        /// Returns the type value in metres if present, else the instance value, else 0 as the
        /// missing marker that drives the callers' fallbacks.
        /// </summary>
        private double GetDimensionFromTypeOrInstance(FamilyInstance inst, string paramName)
        {
            if (inst.Symbol != null)
            {
                Parameter pType = inst.Symbol.LookupParameter(paramName);
                if (pType != null && pType.HasValue) return UnitUtils.ConvertFromInternalUnits(pType.AsDouble(), UnitTypeId.Meters);
            }
            Parameter pInst = inst.LookupParameter(paramName);
            if (pInst != null && pInst.HasValue) return UnitUtils.ConvertFromInternalUnits(pInst.AsDouble(), UnitTypeId.Meters);
            return 0;
        }

        /// <summary>
        /// Only Name is written to rows; the bounds serve the floor lookup.
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
        }
    }
}

/*
 * Estimates wall tiling in wet rooms. It first splits the building into floor height bands from
 * the stored project levels. It then picks rooms whose names mark them as baths, toilets, kitchens
 * or similar, and approximates each room's wall area from its floor area. Each such room gives two
 * tiling rows, one per pair of opposite sides, plus a negative row for every door in the given
 * elements that opens into or out of it. The sum of all row quantities goes back through totalQty,
 * and a single placeholder row is returned when no row was produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item29Calculator : IItemCalculator
    {
        /// <summary>
        /// Level heights used only to build the floor bands that label each row; a null constructor
        /// argument yields a default ProjectLevels.
        /// </summary>
        private ProjectLevels _levels;

        public Item29Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();

            var doc = collector.FirstOrDefault()?.Document;
            // With no elements there is no document, so the method returns an empty list at once,
            // without the placeholder row added further down, and totalQty stays 0.
            if (doc == null) return rows;

            var floorLevels = new List<FloorLevelInfo>();
            // The ground-floor band runs from plinth top to slab top. Each later level that is
            // neither -8888 nor 0 adds a band starting at the top of the last band added. Example:
            // SlabTop 3, FirstFloorSlabTop 6, SecondFloorSlabTop 0 and ThirdFloorSlabTop 9 give GF
            // up to 3, FF 3..6 and TF 6..9, so the skipped level leaves no gap.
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

            var rooms = collector.Where(e => e is Room).Cast<Room>().ToList();
            if (rooms.Count == 0)
            {
                // Fallback to direct rooms collector if none found
                rooms = new FilteredElementCollector(doc)
                    .OfCategory(BuiltInCategory.OST_Rooms)
                    .Cast<Room>()
                    .ToList();
            }

            // Doors are taken only from the passed elements, even when the rooms came from the
            // document-wide fallback, so deductions depend on what the caller supplied.
            var doors = collector.Where(e => e is FamilyInstance && e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors).Cast<FamilyInstance>().ToList();

            // Fixed tiling height in metres, used both for the wall rows and as the cap on each
            // door deduction.
            double tileHeight = 2.10;

            foreach (var room in rooms)
            {
                string name = room.Name ?? "";
                string lowerName = name.ToLower();
                // A case-insensitive substring test on the room name, so names such as "Master
                // Bathroom" or "Kitchen Store" also qualify.
                bool isWetRoom = lowerName.Contains("bath") || lowerName.Contains("toilet") || lowerName.Contains("wc") || lowerName.Contains("kitchen") || lowerName.Contains("powder");

                if (!isWetRoom) continue;

                // Room elevation comes from its level, converted to metres; a room with no level
                // is treated as sitting at 0.
                double roomZ = room.Level != null ? UnitUtils.ConvertFromInternalUnits(room.Level.Elevation, UnitTypeId.Meters) : 0;
                // A half-metre tolerance on either side lets a level just outside a band still
                // match; where bands overlap the last in list order wins, and an unmatched room
                // falls back to the ground floor.
                var floor = floorLevels.LastOrDefault(f => roomZ >= (f.BottomZ - 0.5) && roomZ <= (f.TopZ + 0.5)) ?? floorLevels.First();

                double areaSqM = UnitUtils.ConvertFromInternalUnits(room.Area, UnitTypeId.SquareMeters);
                // Rooms with zero or negative area are skipped and produce neither tiling rows nor
                // door deductions.
                if (areaSqM <= 0) continue;

                // Approximate the sides from the area: Length = 1.1 x sqrt(Area), Breadth = Area / Length
                double sideW = Math.Sqrt(areaSqM);
                // Worked example for 10 sqm: the square root is 3.1623, so L = round(3.4785) =
                // 3.48 and B = round(10 / 3.48) = 2.87. The rows below then give 2 x 3.48 x 2.1 =
                // 14.62 and 2 x 2.87 x 2.1 = 12.05 sqm, and L x B is 9.99 rather than exactly 10
                // because of the rounding.
                double sideL = Math.Round(sideW * 1.1, 2);
                double sideB = Math.Round(areaSqM / sideL, 2);

                // 1. Tiling on Length sides
                double lengthSidesQty = 2.0 * sideL * tileHeight;
                totalQty += lengthSidesQty;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Wall Tiling (Length sides) in {name} ({floor.Name}) [ID: {room.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "2",
                    Length = $"{sideL:F2}",
                    Width = "",
                    HeightDepth = $"{tileHeight:F2}",
                    Qty = $"{lengthSidesQty:F2}",
                    Unit = "Sqm",
                    Remarks = $"Wall tiling: 2 x L ({sideL}m) x H ({tileHeight}m)."
                });

                // 2. Tiling on Breadth sides
                double breadthSidesQty = 2.0 * sideB * tileHeight;
                totalQty += breadthSidesQty;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Wall Tiling (Breadth sides) in {name} ({floor.Name}) [ID: {room.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "2",
                    Length = $"{sideB:F2}",
                    Width = "",
                    HeightDepth = $"{tileHeight:F2}",
                    Qty = $"{breadthSidesQty:F2}",
                    Unit = "Sqm",
                    Remarks = $"Wall tiling: 2 x B ({sideB}m) x H ({tileHeight}m)."
                });

                // 3. Deduct door openings overlapping the wet room
                foreach (var door in doors)
                {
                    // A door matches when either its to-room or its from-room is this room, so a
                    // door between two wet rooms is deducted once from each.
                    bool overlaps = (door.ToRoom != null && door.ToRoom.Id == room.Id) || (door.FromRoom != null && door.FromRoom.Id == room.Id);
                    if (overlaps)
                    {
                        double dw = GetDimensionFromTypeOrInstance(door, "Width");
                        // A missing or zero width falls back to 1.0 m, and a missing or zero
                        // height falls back to 2.1 m.
                        if (dw == 0) dw = 1.0;
                        double dh = GetDimensionFromTypeOrInstance(door, "Height");
                        if (dh == 0) dh = 2.1;

                        // Only the part of the opening below the tile height is deducted: a 0.9 x
                        // 2.4 m door removes 0.9 x 2.1 = 1.89 sqm, written as -1.89 and subtracted
                        // from totalQty.
                        double deductHeight = Math.Min(dh, tileHeight);
                        double deductQty = -1.0 * (dw * deductHeight);
                        totalQty += deductQty;
                        rows.Add(new EstimateRowModel
                        {
                            SNo = "",
                            ItemOfWork = $"   -> Deduct Wall Tiling for Door: {door.Name} [ID: {door.Id}]",
                            NosOfFlats = "",
                            NosOfInstance = "1",
                            Length = $"{dw:F2}",
                            Width = "",
                            HeightDepth = $"{deductHeight:F2}",
                            Qty = $"{deductQty:F2}",
                            Unit = "Sqm",
                            Remarks = $"Tiling deduction for door opening ({dw}m x {deductHeight}m)."
                        });
                    }
                }
            }

            // Reached when no wet room with positive area exists; the placeholder row carries 0.00
            // and totalQty is left at 0.
            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No wet rooms found for Item 29 Wall Tiling]",
                    NosOfFlats = "-",
                    NosOfInstance = "0",
                    Length = "-",
                    Width = "-",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "-",
                    Remarks = "No matching rooms detected."
                });
            }

            return rows;
        }

        /// <summary>
        /// Reads a length parameter in metres, preferring the family type's value over the
        /// instance's. It returns 0 when neither has a value, which the callers treat as missing.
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
        /// Named Z band used to label a room's floor; its bounds are compared against elevations
        /// already converted to metres.
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
        }
    }
}

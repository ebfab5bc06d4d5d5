/*
 * Estimates vitrified tile flooring and skirting in square metres for rooms whose names mark them
 * neither as open, stilt, courtyard or parking areas nor as bath, toilet, WC, kitchen or powder
 * rooms. Each remaining room is filed under a floor band built from ProjectLevels. It then gets a
 * floor-area row and two skirting rows, from sides derived from its area, plus one negative row
 * for each door that opens to or from it. Doors come only from the passed elements. All signed
 * quantities are summed into totalQty, with a placeholder row when nothing qualifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    /// <summary>
    /// Item 27: Vitrified tiles laying for floors and skirting in dry rooms (bedrooms, living/dining, etc.).
    /// 
    /// A. Long-dimension sides of a room → Qty = 2 * Length * 0.1 (Skirting height 100mm)
    /// B. Short-dimension sides of a room → Qty = 2 * Breadth * 0.1
    /// Areas = Area of rooms that are neither wet/kitchen nor open/stilt
    /// </summary>
    public class Item27Calculator : IItemCalculator
    {
        /// <summary>
        /// Storey band used only to label rows; BottomZ and TopZ are compared with level elevations
        /// in metres.
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
        }

        /// <summary>
        /// Never null, because the constructor falls back to a default ProjectLevels.
        /// </summary>
        private ProjectLevels _levels;

        public Item27Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        /// <summary>
        /// totalQty is the net of floor area plus skirting minus door deductions, since the door
        /// rows carry negative quantities.
        /// </summary>
        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            // An empty list, or a first element with no document, returns no rows at all, not even
            // the placeholder.
            var doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;
            
            var floors = new List<FloorLevelInfo>();
            // GF always exists, and each following band starts at the top of the last kept one.
            // Levels equal to -8888.0 or 0 are skipped without breaking the chain.
            floors.Add(new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop });
            double currentBottom = _levels.SlabTop;
            if (_levels.FirstFloorSlabTop != -8888.0 && _levels.FirstFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "FF", BottomZ = currentBottom, TopZ = _levels.FirstFloorSlabTop }); currentBottom = _levels.FirstFloorSlabTop; }
            if (_levels.SecondFloorSlabTop != -8888.0 && _levels.SecondFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "SF", BottomZ = currentBottom, TopZ = _levels.SecondFloorSlabTop }); currentBottom = _levels.SecondFloorSlabTop; }
            if (_levels.ThirdFloorSlabTop != -8888.0 && _levels.ThirdFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "TF", BottomZ = currentBottom, TopZ = _levels.ThirdFloorSlabTop }); currentBottom = _levels.ThirdFloorSlabTop; }
            if (_levels.TerraceRoofTop != -8888.0 && _levels.TerraceRoofTop != 0) { floors.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = currentBottom, TopZ = _levels.TerraceRoofTop }); }

            // Passed rooms are used if there are any. Otherwise every room in the document is
            // used.
            var rooms = collector.Where(e => e is Autodesk.Revit.DB.Architecture.Room).Cast<Autodesk.Revit.DB.Architecture.Room>().ToList();
            if (rooms.Count == 0)
            {
                rooms = new FilteredElementCollector(doc)
                    .OfCategory(BuiltInCategory.OST_Rooms)
                    .Cast<Autodesk.Revit.DB.Architecture.Room>()
                    .ToList();
            }

            // Doors come only from the passed elements. If none were passed, no deductions are
            // made, even when the rooms came from the document.
            var allDoors = collector
                .Where(e => e is FamilyInstance && e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)
                .Cast<FamilyInstance>()
                .ToList();

            // One height in metres is used for both skirting strips and for every door deduction.
            double skirtingHeight = 0.1; // Standard vitrified tile skirting height (100mm)

            foreach (var room in rooms)
            {
                string name = room.Name ?? "";
                string lowerName = name.ToLower();

                bool isStiltOrOpen = lowerName.Contains("open") || lowerName.Contains("stilt") || lowerName.Contains("courtyard") || lowerName.Contains("parking");
                // Matching is by lowercase substring, so any name containing the letters "wc" or
                // one of the other words is treated as wet.
                bool isWetOrKitchen = lowerName.Contains("bath") || lowerName.Contains("toilet") || lowerName.Contains("wc") || lowerName.Contains("kitchen") || lowerName.Contains("powder");

                // Rooms in either group get no row here. Every other room, including one with an
                // empty name, is tiled.
                if (isStiltOrOpen || isWetOrKitchen) continue;

                // Vitrified tile floor applies to remaining living areas, store, bedrooms, dining, fire lobby, etc.
                double roomZ = room.Level != null ? UnitUtils.ConvertFromInternalUnits(room.Level.Elevation, UnitTypeId.Meters) : 0;
                // Last band within ±0.5 m wins, with GF as the fallback when nothing matches.
                FloorLevelInfo matchedFloor = floors.LastOrDefault(f => roomZ >= f.BottomZ - 0.5 && roomZ <= f.TopZ + 0.5) ?? floors.First();

                // 1. Floor Area
                double areaSqM = UnitUtils.ConvertFromInternalUnits(room.Area, UnitTypeId.SquareMeters);
                // Zero-area rooms are skipped before any row is added, so doors into them are not
                // deducted either.
                if (areaSqM <= 0) continue;

                // The full room area counts as floor tiling, and the Length column repeats the
                // area.
                totalQty += areaSqM;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Vitrified Tiles Flooring in {name} ({matchedFloor.Name}) [ID: {room.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = areaSqM.ToString("F2"),
                    Width = "",
                    HeightDepth = "",
                    Qty = areaSqM.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Vitrified tiles flooring area from room tag '{name}'."
                });

                // Compute room rectangular dimensions from Area
                double sideRaw = Math.Sqrt(areaSqM);
                double side1 = Math.Round(sideRaw * 1.1, 2); // Assume length is 10% greater than side
                double side2 = Math.Round(areaSqM / side1, 2);

                // 2. Skirting Long Sides (2 sides)
                double lengthSkirtQty = 2.0 * side1 * skirtingHeight;
                totalQty += lengthSkirtQty;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Skirting (Length sides) in {name} ({matchedFloor.Name})",
                    NosOfFlats = "1",
                    NosOfInstance = "2",
                    Length = side1.ToString("F2"),
                    Width = "",
                    HeightDepth = skirtingHeight.ToString("F2"),
                    Qty = lengthSkirtQty.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Skirting area: 2 x L ({side1}m) x H ({skirtingHeight}m)."
                });

                // 3. Skirting Breadth Sides (2 sides)
                double breadthSkirtQty = 2.0 * side2 * skirtingHeight;
                totalQty += breadthSkirtQty;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Skirting (Breadth sides) in {name} ({matchedFloor.Name})",
                    NosOfFlats = "1",
                    NosOfInstance = "2",
                    Length = side2.ToString("F2"),
                    Width = "",
                    HeightDepth = skirtingHeight.ToString("F2"),
                    Qty = breadthSkirtQty.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Skirting area: 2 x B ({side2}m) x H ({skirtingHeight}m)."
                });

                // 4. Deduct door width skirting
                foreach (var door in allDoors)
                {
                    // A door counts when either of its sides is this room, so a door between two
                    // tiled rooms is deducted once in each. A door with neither side set is never
                    // deducted.
                    if ((door.ToRoom != null && door.ToRoom.Id == room.Id) ||
                        (door.FromRoom != null && door.FromRoom.Id == room.Id))
                    {
                        // The width is read from the door type first and then from the instance. A
                        // result of 0 is replaced by 1.0 m.
                        double doorWidth = GetDimensionFromTypeOrInstance(door, "Width");
                        if (doorWidth == 0) doorWidth = 1.0;

                        // For example, a 0.9 m door removes 0.9 × 0.1 = 0.09 sqm, recorded as
                        // −0.09.
                        double doorSkirtQty = -1.0 * (doorWidth * skirtingHeight);
                        totalQty += doorSkirtQty;

                        rows.Add(new EstimateRowModel
                        {
                            SNo = "",
                            ItemOfWork = $"   -> Deduct Skirting for Door: {door.Name} [ID: {door.Id}]",
                            NosOfFlats = "",
                            NosOfInstance = "1",
                            Length = doorWidth.ToString("F2"),
                            Width = "",
                            HeightDepth = skirtingHeight.ToString("F2"),
                            Qty = doorSkirtQty.ToString("F2"),
                            Unit = "Sqm",
                            Remarks = $"Skirting deduction for door opening width ({doorWidth}m)."
                        });
                    }
                }
            }

            // The placeholder appears only when no room produced a row, and its Unit is "-".
            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No valid rooms found for Item 27]",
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
        /// Checks the family type's parameter before the instance's and returns the first one that
        /// has a value, in metres. Returns 0 when neither has a value.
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
    }
}

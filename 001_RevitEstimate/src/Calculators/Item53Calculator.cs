/*
 * Builds waterproofing rows for wet rooms. Each room whose lowercase name contains one of the
 * listed keywords and whose area is positive becomes one row in square metres, tagged with a floor
 * band, and its area is added to totalQty. Floor bands are chained from the ProjectLevels values,
 * starting with GF from TopOfPlinth to SlabTop. Rooms come from the given elements, or from the
 * whole document when none of the elements are rooms. When rooms exist but none qualify, a single
 * zero placeholder row is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item53Calculator : IItemCalculator
    {
        /// <summary>
        /// Level values that room elevations are compared against in metres. A default
        /// ProjectLevels replaces null in the constructor, so Calculate never reads a null here.
        /// </summary>
        private ProjectLevels _levels;

        public Item53Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var result = new List<EstimateRowModel>();

            // The document comes from the first element, so an empty list returns an empty result
            // with total 0 and no placeholder row.
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null)
            {
                return result;
            }

            // Define floor levels list
            var floorLevels = new List<FloorLevelInfo>
            {
                new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop }
            };

            // Each optional level is added only when it is neither -8888 nor 0, and its band
            // starts at the top of the last band added, so a skipped level leaves no gap: with
            // SlabTop 3.0, no first floor and SecondFloorSlabTop 6.0, SF spans 3.0 to 6.0.
            double prevZ = _levels.SlabTop;
            if (_levels.FirstFloorSlabTop != -8888 && _levels.FirstFloorSlabTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo { Name = "FF", BottomZ = prevZ, TopZ = _levels.FirstFloorSlabTop });
                prevZ = _levels.FirstFloorSlabTop;
            }
            if (_levels.SecondFloorSlabTop != -8888 && _levels.SecondFloorSlabTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo { Name = "SF", BottomZ = prevZ, TopZ = _levels.SecondFloorSlabTop });
                prevZ = _levels.SecondFloorSlabTop;
            }
            if (_levels.ThirdFloorSlabTop != -8888 && _levels.ThirdFloorSlabTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo { Name = "TF", BottomZ = prevZ, TopZ = _levels.ThirdFloorSlabTop });
                prevZ = _levels.ThirdFloorSlabTop;
            }
            if (_levels.TerraceRoofTop != -8888 && _levels.TerraceRoofTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = prevZ, TopZ = _levels.TerraceRoofTop });
            }

            // Gather Rooms
            var rooms = collector.Where(e => e is Room).Cast<Room>().ToList();
            // When the given elements contain no rooms, every room in the document is used
            // instead.
            if (rooms.Count == 0)
            {
                rooms = new FilteredElementCollector(doc)
                    .OfCategory(BuiltInCategory.OST_Rooms)
                    .Cast<Room>()
                    .ToList();
            }

            foreach (var room in rooms)
            {
                string roomName = room.Name ?? "";
                string roomNameLower = roomName.ToLower();

                // Only apply to wet rooms (Bath, Toilet, WC, Kitchen, Powder, Wash, Balcony, Sunken)
                bool isWet = roomNameLower.Contains("bath") || roomNameLower.Contains("toilet") || roomNameLower.Contains("wc") ||
                             roomNameLower.Contains("kitchen") || roomNameLower.Contains("powder") || roomNameLower.Contains("balcony") ||
                             roomNameLower.Contains("sunken") || roomNameLower.Contains("wash");

                if (!isWet)
                {
                    continue;
                }

                // A room with no level is treated as standing at elevation 0.
                double roomZ = room.Level != null ? UnitUtils.ConvertFromInternalUnits(room.Level.Elevation, UnitTypeId.Meters) : 0;

                // Rooms are matched with a 0.5 m tolerance on each band edge, so a room lying on a
                // shared boundary goes to the upper floor, whose bottom it stands on and which is
                // listed later. A room outside every band falls back to GF.
                var flModel = floorLevels.LastOrDefault(f => roomZ >= f.BottomZ - 0.5 && roomZ <= f.TopZ + 0.5) ?? floorLevels.First();

                double areaSqm = UnitUtils.ConvertFromInternalUnits(room.Area, UnitTypeId.SquareMeters);

                // Rooms with no positive area are skipped, so they add neither a row nor any
                // quantity.
                if (areaSqm > 0)
                {
                    totalQty += areaSqm;

                    // Length and Qty both carry the area rounded to two decimals for display,
                    // while totalQty keeps the unrounded sum.
                    result.Add(new EstimateRowModel
                    {
                        SNo = "",
                        ItemOfWork = $"   -> Waterproofing in {roomName} ({flModel.Name}) [ID: {room.Id}]",
                        NosOfFlats = "1",
                        NosOfInstance = "1",
                        Length = areaSqm.ToString("F2"),
                        Width = "",
                        HeightDepth = "",
                        Qty = areaSqm.ToString("F2"),
                        Unit = "Sqm",
                        Remarks = $"Waterproofing treatment area from wet room tag '{roomName}' inner dimensions."
                    });
                }
            }

            // Fallback placeholder if no rooms matching
            if (result.Count == 0)
            {
                // Reached when every room was filtered out by name or area. The placeholder adds
                // nothing, leaving totalQty at 0.
                result.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No wet rooms found for Item 53 Waterproofing]",
                    NosOfFlats = "-",
                    NosOfInstance = "0",
                    Length = "-",
                    Width = "-",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "Sqm",
                    Remarks = "No matching rooms detected."
                });
            }

            return result;
        }

        /// <summary>
        /// One named floor band, from BottomZ to TopZ, in the same metre units as the room
        /// elevations.
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
        }
    }
}

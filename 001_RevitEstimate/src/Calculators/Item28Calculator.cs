/*
 * Estimates ceramic glazed floor tile area in square metres for rooms whose lowercase names
 * contain bath, toilet, wc, kitchen or powder. Calculate builds chained floor bands from
 * ProjectLevels and takes rooms from the passed elements, or from the whole document if none are
 * there. It adds one row per qualifying room, giving the room's area and the name of the matched
 * band. Areas are summed into totalQty, and a single placeholder row is returned when no room
 * qualifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    /// <summary>
    /// Item 28: Ceramic glazed tiles floor laying in toilet and kitchen.
    /// Areas = Area of Tiled small portion (Bath/Toilet/Kitchen)
    /// </summary>
    public class Item28Calculator : IItemCalculator
    {
        /// <summary>
        /// Storey band whose Name labels each row; its limits are compared with level elevations in
        /// metres.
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

        public Item28Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            // An empty list, or a first element with no document, returns no rows at all, without
            // the placeholder.
            var doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;
            
            var floors = new List<FloorLevelInfo>();
            // Bands chain upward from GF. A level equal to -8888.0 or 0 is skipped, and the next
            // band then starts at the last kept top.
            floors.Add(new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop });
            double currentBottom = _levels.SlabTop;
            if (_levels.FirstFloorSlabTop != -8888.0 && _levels.FirstFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "FF", BottomZ = currentBottom, TopZ = _levels.FirstFloorSlabTop }); currentBottom = _levels.FirstFloorSlabTop; }
            if (_levels.SecondFloorSlabTop != -8888.0 && _levels.SecondFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "SF", BottomZ = currentBottom, TopZ = _levels.SecondFloorSlabTop }); currentBottom = _levels.SecondFloorSlabTop; }
            if (_levels.ThirdFloorSlabTop != -8888.0 && _levels.ThirdFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "TF", BottomZ = currentBottom, TopZ = _levels.ThirdFloorSlabTop }); currentBottom = _levels.ThirdFloorSlabTop; }
            if (_levels.TerraceRoofTop != -8888.0 && _levels.TerraceRoofTop != 0) { floors.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = currentBottom, TopZ = _levels.TerraceRoofTop }); }

            // Passed rooms take priority. All document rooms are used only when none were passed.
            var rooms = collector.Where(e => e is Autodesk.Revit.DB.Architecture.Room).Cast<Autodesk.Revit.DB.Architecture.Room>().ToList();
            if (rooms.Count == 0)
            {
                rooms = new FilteredElementCollector(doc)
                    .OfCategory(BuiltInCategory.OST_Rooms)
                    .Cast<Autodesk.Revit.DB.Architecture.Room>()
                    .ToList();
            }

            foreach (var room in rooms)
            {
                string name = room.Name ?? "";
                string lowerName = name.ToLower();

                // Substring matching means a name such as "Open Kitchen" qualifies here, and the
                // same name also qualifies for Kota skirting in Item26Calculator.
                bool isWetOrKitchen = lowerName.Contains("bath") || lowerName.Contains("toilet") || lowerName.Contains("wc") || lowerName.Contains("kitchen") || lowerName.Contains("powder");
                if (!isWetOrKitchen) continue;

                // The level elevation is converted to metres, and a room without a level is placed
                // at 0.
                double roomZ = room.Level != null ? UnitUtils.ConvertFromInternalUnits(room.Level.Elevation, UnitTypeId.Meters) : 0;
                // Uses ±0.5 m tolerance and the last band that matches, with GF as the default.
                FloorLevelInfo matchedFloor = floors.LastOrDefault(f => roomZ >= f.BottomZ - 0.5 && roomZ <= f.TopZ + 0.5) ?? floors.First();

                double areaSqM = UnitUtils.ConvertFromInternalUnits(room.Area, UnitTypeId.SquareMeters);
                // Rooms with zero area are left out without a row.
                if (areaSqM <= 0) continue;

                // Only the floor area is counted here, with no skirting, and the Length column
                // repeats the area.
                totalQty += areaSqM;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Ceramic Glazed Floor Tiles in {name} ({matchedFloor.Name}) [ID: {room.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = areaSqM.ToString("F2"),
                    Width = "",
                    HeightDepth = "",
                    Qty = areaSqM.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Floor area from wet room tag '{name}'."
                });
            }

            // Placeholder for when no wet or kitchen room has positive area; it leaves totalQty at
            // 0.
            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No wet rooms (Bathroom/Toilet/Kitchen) found for Item 28]",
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
    }
}

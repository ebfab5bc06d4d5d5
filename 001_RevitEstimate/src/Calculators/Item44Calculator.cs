/*
 * Produces putty rows: one combined wall row, then one ceiling row per qualifying room, with
 * totalQty the sum of every row. It first builds consecutive floor bands from the project levels.
 * The wall area is the sum of the totals that Item22Calculator and Item23Calculator report through
 * their out parameters for the same collector and levels. It then walks the rooms, dropping
 * excluded or zero-area ones and labelling each with a band. An empty collector yields no rows and
 * a total of 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item44Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item44Calculator(ProjectLevels levels = null) => _levels = levels ?? new ProjectLevels();

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            // With no elements there is no document, and no document is needed by the room query
            // fallback below.
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            var floors = new List<FloorLevelInfo>();
            // The GF band always exists, spanning TopOfPlinth to SlabTop. Each later band starts
            // where the previously added band ended, so a skipped level leaves no gap. Example:
            // FirstFloorSlabTop = 6.3, SecondFloorSlabTop = -8888 and ThirdFloorSlabTop = 9.3 give
            // FF from SlabTop to 6.3 and TF from 6.3 to 9.3.
            floors.Add(new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop });
            double nextBottom = _levels.SlabTop;

            // A level equal to -8888 or 0 adds no band.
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

            // 1. Combined Wall Putty (Outer Plaster + Inner Plaster)
            double outerPlasterArea = 0.0;
            double innerPlasterArea = 0.0;

            var outerCalc = new Item22Calculator(_levels);
            var outerRows = outerCalc.Calculate(collector, out outerPlasterArea);

            var innerCalc = new Item23Calculator(_levels);
            var innerRows = innerCalc.Calculate(collector, out innerPlasterArea);

            // The single wall row carries this sum as both its Length and its Qty.
            double totalWallPutty = outerPlasterArea + innerPlasterArea;
            totalQty += totalWallPutty;

            rows.Add(new EstimateRowModel
            {
                SNo = "",
                ItemOfWork = $"   -> Wall Putty (Picked from Outer & Inner Plaster net areas)",
                NosOfFlats = "1",
                NosOfInstance = "1",
                Length = totalWallPutty.ToString("F2"),
                Width = "",
                HeightDepth = "",
                Qty = totalWallPutty.ToString("F2"),
                Unit = "Sqm",
                Remarks = $"Total Wall Putty = Outer Plaster ({outerPlasterArea:F2}) + Inner Plaster ({innerPlasterArea:F2})."
            });

            // 2. Ceiling Putty (Throughout all floors of the building)
            var roomsRaw = collector.Where(e => e is Autodesk.Revit.DB.Architecture.Room).Cast<Autodesk.Revit.DB.Architecture.Room>().ToList();
            // When the collector holds no rooms, every room in the document is queried instead.
            // This keeps ceiling rows from depending on rooms being passed in.
            if (roomsRaw.Count == 0)
            {
                roomsRaw = new FilteredElementCollector(doc)
                    .OfCategory(BuiltInCategory.OST_Rooms)
                    .Cast<Autodesk.Revit.DB.Architecture.Room>()
                    .ToList();
            }

            foreach (var room in roomsRaw)
            {
                string roomName = room.Name ?? "";
                // Lower-casing makes the exclusion checks case-insensitive substring matches, so
                // names such as 'Open Terrace' or 'PARKING' are skipped.
                string lowerName = roomName.ToLower();

                // Exclude Open Spaces/Courtyards/Parking
                bool isExcluded = lowerName.Contains("open") || lowerName.Contains("courtyard") || lowerName.Contains("parking");
                if (isExcluded) continue;

                // The elevation comes from the room's level in metres; a room without a level is
                // placed at 0 m.
                double roomZ = room.Level != null ? UnitUtils.ConvertFromInternalUnits(room.Level.Elevation, UnitTypeId.Meters) : 0.0;

                // Assign floor level
                var assignedFloor = floors.LastOrDefault(f => roomZ >= f.BottomZ - 0.5 && roomZ <= f.TopZ + 0.5) ?? floors.First();

                double roomAreaSqm = UnitUtils.ConvertFromInternalUnits(room.Area, UnitTypeId.SquareMeters);
                // A zero or negative area, as Revit reports for unplaced or unenclosed rooms, adds
                // no row and nothing to the total.
                if (roomAreaSqm <= 0) continue;

                totalQty += roomAreaSqm;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Ceiling Putty in {roomName} ({assignedFloor.Name}) [ID: {room.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = roomAreaSqm.ToString("F2"),
                    Width = "",
                    HeightDepth = "",
                    Qty = roomAreaSqm.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Ceiling putty area from room tag '{roomName}' inner L & B."
                });
            }

            return rows;
        }

        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
        }
    }
}

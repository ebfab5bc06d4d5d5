/*
 * Produces painting rows: one combined wall row, then one ceiling row per qualifying room, and
 * sums every row into totalQty. It builds consecutive floor bands from the project levels. The
 * wall area is the sum of the out totals from Item22Calculator and Item23Calculator, run on the
 * same collector and levels. Rooms whose names hit the exclusion words, or whose area is not
 * positive, are skipped; the rest are labelled with a band. An empty collector returns an empty
 * list with no placeholder row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item45Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item45Calculator(ProjectLevels levels = null) => _levels = levels ?? new ProjectLevels();

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            // The document is taken from the first element; without one the method returns no rows
            // and a total of 0.
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            var floors = new List<FloorLevelInfo>();
            // GF always spans TopOfPlinth to SlabTop, and each later band begins at the top of the
            // last band added. Example: with FF at 6.3 and SF skipped, a TF at 9.3 runs from 6.3
            // to 9.3.
            floors.Add(new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop });
            double nextBottom = _levels.SlabTop;

            // Levels equal to -8888 or 0 are left out of the band list.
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

            // 1. Combined Wall Painting (Outer Plaster + Inner Plaster)
            double outerPlasterArea = 0.0;
            double innerPlasterArea = 0.0;

            var outerCalc = new Item22Calculator(_levels);
            var outerRows = outerCalc.Calculate(collector, out outerPlasterArea);

            var innerCalc = new Item23Calculator(_levels);
            var innerRows = innerCalc.Calculate(collector, out innerPlasterArea);

            // This sum is written to the wall row as both Length and Qty.
            double totalWallPainting = outerPlasterArea + innerPlasterArea;
            totalQty += totalWallPainting;

            rows.Add(new EstimateRowModel
            {
                SNo = "",
                ItemOfWork = $"   -> Wall Painting (Picked from Outer & Inner Plaster net areas)",
                NosOfFlats = "1",
                NosOfInstance = "1",
                Length = totalWallPainting.ToString("F2"),
                Width = "",
                HeightDepth = "",
                Qty = totalWallPainting.ToString("F2"),
                Unit = "Sqm",
                Remarks = $"Total Wall Painting = Outer Plaster ({outerPlasterArea:F2}) + Inner Plaster ({innerPlasterArea:F2})."
            });

            // 2. Ceiling Painting (Throughout all floors of the building)
            var roomsRaw = collector.Where(e => e is Autodesk.Revit.DB.Architecture.Room).Cast<Autodesk.Revit.DB.Architecture.Room>().ToList();
            // If the collector supplied no rooms, all rooms of the document are collected instead.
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
                // The exclusion test is a case-insensitive substring check, so 'Parking Bay' and
                // 'OPEN AREA' are both dropped.
                string lowerName = roomName.ToLower();

                bool isExcluded = lowerName.Contains("open") || lowerName.Contains("courtyard") || lowerName.Contains("parking");
                if (isExcluded) continue;

                // Example of band assignment with GF 0.45..3.45 and FF 3.45..6.45: a room at 3.2 m
                // falls inside both tolerance windows and is labelled FF. The label does not
                // change the quantity.
                double roomZ = room.Level != null ? UnitUtils.ConvertFromInternalUnits(room.Level.Elevation, UnitTypeId.Meters) : 0.0;
                // Each band gets 0.5 m of tolerance and the last band listed wins. Rooms outside
                // all bands, or without a level (taken as 0 m), fall back to GF.
                var assignedFloor = floors.LastOrDefault(f => roomZ >= f.BottomZ - 0.5 && roomZ <= f.TopZ + 0.5) ?? floors.First();

                double roomAreaSqm = UnitUtils.ConvertFromInternalUnits(room.Area, UnitTypeId.SquareMeters);
                // Rooms with no positive area, as Revit reports for unplaced or unenclosed rooms,
                // are skipped.
                if (roomAreaSqm <= 0) continue;

                totalQty += roomAreaSqm;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Ceiling Painting in {roomName} ({assignedFloor.Name}) [ID: {room.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = roomAreaSqm.ToString("F2"),
                    Width = "",
                    HeightDepth = "",
                    Qty = roomAreaSqm.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Ceiling painting area from room tag '{roomName}' inner L & B."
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

/*
 * Estimates stone flooring for open areas, stilts, courtyards and parking, taking the area
 * straight from room elements. Calculate builds the stacked floor bands and takes rooms from the
 * collector or, if it holds none, every room in the document. It keeps rooms whose name contains
 * one of four keywords and assigns each to a band by its level elevation. Each kept room with
 * positive area adds one row and its area to totalQty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item25Calculator : IItemCalculator
    {
        private ProjectLevels _levels;

        public Item25Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();

            // An empty collector returns here, before the document-wide fallback. So that fallback
            // applies only when the collector has elements but none of them are rooms.
            var doc = collector.FirstOrDefault()?.Document;
            if (doc == null)
                return rows;

            // Same banding as the other items: GF from TopOfPlinth to SlabTop, later bands
            // chained, and levels of exactly -8888.0 or 0 skipped.
            var floors = new List<FloorLevelInfo>
            {
                new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop }
            };
            var prevZ = _levels.SlabTop;
            if (_levels.FirstFloorSlabTop != -8888.0 && _levels.FirstFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "FF", BottomZ = prevZ, TopZ = _levels.FirstFloorSlabTop });
                prevZ = _levels.FirstFloorSlabTop;
            }
            if (_levels.SecondFloorSlabTop != -8888.0 && _levels.SecondFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "SF", BottomZ = prevZ, TopZ = _levels.SecondFloorSlabTop });
                prevZ = _levels.SecondFloorSlabTop;
            }
            if (_levels.ThirdFloorSlabTop != -8888.0 && _levels.ThirdFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "TF", BottomZ = prevZ, TopZ = _levels.ThirdFloorSlabTop });
                prevZ = _levels.ThirdFloorSlabTop;
            }
            if (_levels.TerraceRoofTop != -8888.0 && _levels.TerraceRoofTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = prevZ, TopZ = _levels.TerraceRoofTop });
            }

            // Extract Stilt and Open Area Rooms
            var rooms = collector.Where(e => e is Autodesk.Revit.DB.Architecture.Room).Cast<Autodesk.Revit.DB.Architecture.Room>().ToList();
            
            // If no rooms were collected, fall back to all document rooms
            if (rooms.Count == 0)
            {
                // Falls back to every element in the document's rooms category.
                rooms = new FilteredElementCollector(doc)
                        .OfCategory(BuiltInCategory.OST_Rooms)
                        .Cast<Autodesk.Revit.DB.Architecture.Room>()
                        .ToList();
            }

            foreach (var room in rooms)
            {
                string rawName = room.Name ?? "";
                // Matching is by case-insensitive substring, so names such as 'Opening' or
                // 'Parking Ramp' also pass.
                string lowerName = rawName.ToLower();

                // Filter rooms named "Open Area", "Stilt", "Courtyard" or "Parking"
                if (!(lowerName.Contains("open") || lowerName.Contains("stilt") || lowerName.Contains("courtyard") || lowerName.Contains("parking")))
                    continue;

                // A room with no level is treated as elevation 0.
                double roomZ = room.Level != null ? UnitUtils.ConvertFromInternalUnits(room.Level.Elevation, UnitTypeId.Meters) : 0;

                // Unlike the other items, LastOrDefault picks the upper band on an overlap. With
                // GF 0.45–3.45 and FF 3.45–6.45, a level at 3.45 goes to FF. A room outside every
                // band is placed in GF.
                var targetFloor = floors.LastOrDefault(f => roomZ >= f.BottomZ - 0.5 && roomZ <= f.TopZ + 0.5) 
                                  ?? floors.First(); // Default to GF

                // Room.Area is in internal square feet and is converted here to square metres.
                double roomArea = UnitUtils.ConvertFromInternalUnits(room.Area, UnitTypeId.SquareMeters);

                // Rooms with zero or negative area add neither a row nor any quantity.
                if (roomArea <= 0) continue;

                totalQty += roomArea;

                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Stone Flooring in {rawName} ({targetFloor.Name}) [ID: {room.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = roomArea.ToString("F2"),
                    Width = "",
                    HeightDepth = "",
                    Qty = roomArea.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Open Area / Stilt flooring area from room tag '{rawName}'."
                });
            }

            // The placeholder with Qty 0.00 is shown when no room passed both the name and area
            // checks.
            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No Open Area or Stilt room tags found for Item 25]",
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
        /// Band used here only to label each row with its floor name.
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
        }
    }
}

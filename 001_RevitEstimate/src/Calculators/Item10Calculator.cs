/*
 * Estimates the sand filling volume under each room in the document at a fixed 0.20 m depth.
 * Calculate uses the supplied list only to get the Document, then collects every placed room with
 * positive area straight from that document. GetRoomInternalDimensions takes each room's plan
 * length and width from its bounding box, or 4.0 by 3.0 m if there is none. Each room gives one
 * Cum row and adds its volume to totalQty. If no rooms are found, one placeholder row is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item10Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item10Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            var rows = new List<EstimateRowModel>();

            // An empty list yields an empty result, since no document can be reached to look up
            // rooms.
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            const double filingDepth = 0.20; // Fixed 200mm depth for sand filling in plinth

            // Rooms come from the whole document, not from the supplied list. Rooms with zero area
            // are dropped, so they get no row.
            var rooms = new FilteredElementCollector(doc)
                .OfCategory(BuiltInCategory.OST_Rooms)
                .WhereElementIsNotElementType()
                .Cast<Room>()
                .Where(r => r.Area > 0.0)
                .ToList();

            foreach (Room room in rooms)
            {
                string roomName = room.Name ?? "Room";
                double len;
                double wid;
                GetRoomInternalDimensions(room, out len, out wid);

                // Example: a 5.00 by 4.00 m room gives 5.00 × 4.00 × 0.20 = 4.00 Cum.
                double volume = len * wid * filingDepth;
                totalQty += volume;

                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> Filling in plinth under Room: " + roomName + " [" + room.Number + "]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = len.ToString("F2"),
                    Width = wid.ToString("F2"),
                    HeightDepth = filingDepth.ToString("F2"),
                    Qty = volume.ToString("F2"),
                    Unit = "Cum",
                    Remarks = "Earth/sand filling in plinth with inner room dimensions, depth 0.20m."
                });
            }

            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No rooms found for Item 10 filling]",
                    NosOfFlats = "-",
                    NosOfInstance = "0",
                    Length = "-",
                    Width = "-",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "-",
                    Remarks = "No rooms detected."
                });
            }

            return rows;
        }

        /// <summary>
        /// Uses the X and Y spans of the room's axis-aligned bounding box, converted from internal
        /// feet to meters. The 4.0 and 3.0 defaults remain only when the room has no box.
        /// </summary>
        private void GetRoomInternalDimensions(Room room, out double lengthMeters, out double widthMeters)
        {
            lengthMeters = 4.0;
            widthMeters = 3.0;

            BoundingBoxXYZ bb = room.get_BoundingBox(null);
            if (bb != null)
            {
                double lenFeet = Math.Abs(bb.Max.X - bb.Min.X);
                double widFeet = Math.Abs(bb.Max.Y - bb.Min.Y);

                lengthMeters = UnitUtils.ConvertFromInternalUnits(lenFeet, UnitTypeId.Meters);
                widthMeters = UnitUtils.ConvertFromInternalUnits(widFeet, UnitTypeId.Meters);
            }
        }
    }
}

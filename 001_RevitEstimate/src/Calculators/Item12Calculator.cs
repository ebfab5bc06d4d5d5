/*
 * Estimates the inner floor area of each room in the document. Calculate reaches the Document
 * through the supplied list and collects all rooms with positive area from it. It does not read
 * the list's elements. GetRoomInternalDimensions gives each room's plan length and width in
 * meters. Each room yields one Sqm row whose area is added to totalQty. One placeholder row is
 * returned when no rooms qualify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item12Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item12Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            var rows = new List<EstimateRowModel>();

            // An empty list returns an empty result, so the placeholder row appears only when a
            // document exists but has no qualifying rooms.
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            // Unplaced or unenclosed rooms report zero area and are skipped by this filter.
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

                // Example: a room whose box spans 5.00 by 4.00 m gives 20.00 Sqm. The row shows
                // two decimals while totalQty keeps the full value.
                double area = len * wid;
                totalQty += area;

                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> Room Inner Area (Item 12): " + roomName + " [" + room.Number + "]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = len.ToString("F2"),
                    Width = wid.ToString("F2"),
                    HeightDepth = "",
                    Qty = area.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Room inner dimensions area (L={len:F2}m x W={wid:F2}m)."
                });
            }

            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No rooms found for Item 12]",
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
        /// The X and Y spans of the room's bounding box, converted from feet to meters, replace the
        /// 4.0 by 3.0 m defaults whenever a box exists.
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

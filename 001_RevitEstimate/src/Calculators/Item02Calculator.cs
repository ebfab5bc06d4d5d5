/*
 * Produces earth filling rows, one per room with area in the document that owns the first element
 * passed in. Calculate uses the element list only to reach that document and collects the rooms
 * itself. It multiplies each room's bounding box plan size, from GetRoomInternalDimensions, by one
 * depth taken from the plinth and ground levels. With no element or no room it instead returns a
 * single zero-quantity placeholder row, and the no-room case also shows a modal warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System.Windows;

namespace RevitEstimate.Calculators
{
    public class Item02Calculator : IItemCalculator
    {
        /// <summary>
        /// Supplies the fill depth; a null argument becomes a new ProjectLevels.
        /// </summary>
        private Models.ProjectLevels _levels;

        public Item02Calculator(Models.ProjectLevels levels = null)
        {
            _levels = levels ?? new Models.ProjectLevels();
        }

        public List<Models.EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            var rows = new List<Models.EstimateRowModel>();

            // An empty list yields no document, so the error row is returned and totalQty stays 0.
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null)
            {
                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [Document reference missing for rooms]",
                    NosOfFlats = "-",
                    NosOfInstance = "0",
                    Length = "-",
                    Width = "-",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "-",
                    Remarks = "Error accessing document."
                });
                return rows;
            }

            // Rooms come from the whole document regardless of what the list holds; the Area
            // filter drops unplaced or unenclosed rooms, which report zero area.
            var rooms = new FilteredElementCollector(doc)
                .OfCategory(BuiltInCategory.OST_Rooms)
                .WhereElementIsNotElementType()
                .Cast<Autodesk.Revit.DB.Architecture.Room>()
                .Where(r => r.Area > 0)
                .ToList();

            if (rooms.Count == 0)
            {
                // The warning is shown before the placeholder row is built, and Calculate does not
                // return until the dialog is closed.
                ShowRoomsMissingWarning();
                
                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [Warning: No rooms/room tags found in model for earth filling]",
                    NosOfFlats = "-",
                    NosOfInstance = "0",
                    Length = "-",
                    Width = "-",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "-",
                    Remarks = "Rooms must be tagged for Item 2 calculation."
                });
                return rows;
            }

            // One depth serves every room; a zero level difference falls back to 0.6, so a 5 m by
            // 4 m room gives 5 × 4 × 0.6 = 12 Cum.
            double h = Math.Abs(_levels.TopOfPlinth - _levels.GroundLevel);
            if (h <= 0)
            {
                h = 0.6;
            }

            foreach (var room in rooms)
            {
                string rName = room.Name ?? "Unnamed Room";
                string rNumber = room.Number ?? "";
                // The number is appended in brackets only when present, as in "Kitchen (101)".
                string fullName = string.IsNullOrEmpty(rNumber) ? rName : rName + " (" + rNumber + ")";

                double lengthMeters;
                double widthMeters;
                GetRoomInternalDimensions(room, out lengthMeters, out widthMeters);

                double calculatedVol = lengthMeters * widthMeters * h;
                totalQty += calculatedVol;

                string remarks = string.Format("Earth filling in room '{0}', Length ({1:F2}m), Width ({2:F2}m), Depth (Top of Plinth - Ground Level: {3:F2}m).",
                    fullName, lengthMeters, widthMeters, h);

                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> Filling in Room: " + fullName,
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = lengthMeters.ToString("F2"),
                    Width = widthMeters.ToString("F2"),
                    HeightDepth = h.ToString("F2"),
                    Qty = calculatedVol.ToString("F2"),
                    Unit = "Cum",
                    Remarks = remarks
                });
            }

            return rows;
        }

        /// <summary>
        /// The one window call, kept in its own method so that the quantities can be worked out
        /// where WPF is not loaded.
        /// </summary>
        private static void ShowRoomsMissingWarning()
        {
            MessageBox.Show("Warning: Room tags / Rooms are not found in the Revit model! Please tag the rooms before generating Item 2 estimate.", "Room Tag Missing", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void GetRoomInternalDimensions(Autodesk.Revit.DB.Architecture.Room room, out double lengthMeters, out double widthMeters)
        {
            lengthMeters = 0.0;
            widthMeters = 0.0;

            // The box is axis-aligned in model coordinates, so an L-shaped or rotated room is
            // measured by its enclosing rectangle rather than its floor area.
            BoundingBoxXYZ bbox = room.get_BoundingBox(null);
            if (bbox != null)
            {
                lengthMeters = UnitUtils.ConvertFromInternalUnits(Math.Abs(bbox.Max.X - bbox.Min.X), UnitTypeId.Meters);
                widthMeters = UnitUtils.ConvertFromInternalUnits(Math.Abs(bbox.Max.Y - bbox.Min.Y), UnitTypeId.Meters);
            }

            if (lengthMeters <= 0 || widthMeters <= 0)
            {
                // Without a usable box the room is treated as a square of equal area, so 16 m²
                // gives 4 m by 4 m. A zero area gives 4 m by 3 m, though Calculate only passes
                // rooms with positive area.
                double areaSqMeters = UnitUtils.ConvertFromInternalUnits(room.Area, UnitTypeId.SquareMeters);
                if (areaSqMeters > 0)
                {
                    lengthMeters = Math.Sqrt(areaSqMeters);
                    widthMeters = Math.Sqrt(areaSqMeters);
                }
                else
                {
                    lengthMeters = 4.0;
                    widthMeters = 3.0;
                }
            }
        }
    }
}

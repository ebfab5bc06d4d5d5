/*
 * Produces excavation rows for an estimate from a list of Revit elements. Calculate first adds one
 * combined row for all walls. That pit is the union of their bounding boxes plus 5 m in each plan
 * dimension, with a depth taken from the plinth and ground levels. It then adds one row per
 * structural foundation, sized from that foundation's own dimensions plus 0.5 m.
 * GetElementDimensions supplies those foundation sizes from parameters, the bounding box or fixed
 * defaults. Each row's volume is also summed into totalQty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace RevitEstimate.Calculators
{
    public class Item01Calculator : IItemCalculator
    {
        /// <summary>
        /// Supplies every excavation depth; a null constructor argument becomes a new
        /// ProjectLevels, so Calculate never reads levels through null.
        /// </summary>
        private Models.ProjectLevels _levels;

        public Item01Calculator(Models.ProjectLevels levels = null)
        {
            _levels = levels ?? new Models.ProjectLevels();
        }

        public List<Models.EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            var rows = new List<Models.EstimateRowModel>();

            // Only wall elements feed the outer footprint, and their combined plan extent stands
            // for the building outline; with no walls there is no footprint row at all.
            var foundations = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls).ToList();
            if (foundations.Count > 0)
            {
                // These fallback sizes in metres remain when no wall has a bounding box or when
                // the union step throws.
                double outerLength = 10.0;
                double outerWidth = 8.0;

                try
                {
                    BoundingBoxXYZ outerBBox = null;
                    foreach (var wall in foundations)
                    {
                        BoundingBoxXYZ bbox = wall.get_BoundingBox(null);
                        if (bbox != null)
                        {
                            if (outerBBox == null)
                            {
                                // The first box seeds the union, and each later box widens Min and
                                // Max per axis. The result is the axis-aligned extent of all walls
                                // along model X and Y.
                                outerBBox = bbox;
                            }
                            else
                            {
                                outerBBox.Min = new XYZ(
                                    Math.Min(outerBBox.Min.X, bbox.Min.X),
                                    Math.Min(outerBBox.Min.Y, bbox.Min.Y),
                                    Math.Min(outerBBox.Min.Z, bbox.Min.Z));
                                outerBBox.Max = new XYZ(
                                    Math.Max(outerBBox.Max.X, bbox.Max.X),
                                    Math.Max(outerBBox.Max.Y, bbox.Max.Y),
                                    Math.Max(outerBBox.Max.Z, bbox.Max.Z));
                            }
                        }
                    }

                    if (outerBBox != null)
                    {
                        // Box spans are in Revit internal feet and are converted to metres here; X
                        // becomes length and Y becomes width.
                        outerLength = UnitUtils.ConvertFromInternalUnits(Math.Abs(outerBBox.Max.X - outerBBox.Min.X), UnitTypeId.Meters);
                        outerWidth = UnitUtils.ConvertFromInternalUnits(Math.Abs(outerBBox.Max.Y - outerBBox.Min.Y), UnitTypeId.Meters);
                    }
                }
                catch (Exception) { }

                // Adds 5 m to each plan dimension, so a 12 m by 9 m outline becomes 17 m by 14 m.
                double l = outerLength + 5.0;
                double b = outerWidth + 5.0;
                // The absolute difference makes level order irrelevant; a zero depth falls back to
                // 1.5, giving 17 × 14 × 1.5 = 357 Cum for the outline above.
                double h = Math.Abs(_levels.TopOfPlinth - _levels.GroundLevel);
                if (h <= 0) h = 1.5;

                double qty = l * b * h;
                totalQty += qty;

                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> Foundation Excavation Footprint (Outer Building Layout with 5m Offset)",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = l.ToString("F2"),
                    Width = b.ToString("F2"),
                    HeightDepth = h.ToString("F2"),
                    Qty = qty.ToString("F2"),
                    Unit = "Cum",
                    Remarks = string.Format("Outer length + 5m ({0:F2}m), width + 5m ({1:F2}m), depth (PL-GL) ({2:F2}m).", l, b, h)
                });
            }
            var individualUnits = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation).ToList();
            foreach (var elem in individualUnits)
            {
                string name = elem.Name;
                double rawL, rawB, rawT;
                GetElementDimensions(elem, out rawL, out rawB, out rawT);

                // Each footing grows by 0.5 m in length and width, so 2.0 m by 1.8 m becomes 2.5 m
                // by 2.3 m.
                double l = rawL + 0.5;
                double b = rawB + 0.5;
                // All footings share the depth between the foundation levels. Only when that is
                // zero does each footing use its own thickness, or 0.4 m if that is zero too. For
                // example, 2.5 × 2.3 × 0.5 = 2.875 Cum.
                double h = Math.Abs(_levels.TopOfFoundation - _levels.BottomOfFoundation);
                if (h <= 0)
                {
                    h = rawT > 0 ? rawT : 0.4;
                }

                double qty = l * b * h;
                totalQty += qty;

                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = string.Format("   -> Excavation for Foundation: {0} [ID: {1}]", name, elem.Id),
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = l.ToString("F2"),
                    Width = b.ToString("F2"),
                    HeightDepth = h.ToString("F2"),
                    Qty = qty.ToString("F2"),
                    Unit = "Cum",
                    Remarks = string.Format("l+0.5m ({0:F2}m), b+0.5m ({1:F2}m), depth from Top to Bottom Foundation ({2:F2}m).", l, b, h)
                });
            }

            return rows;
        }

        /// <summary>
        /// Reads plan size and thickness in metres, trying named instance parameters first, then
        /// the same names on the type, then the bounding box, then 1.5 × 1.5 × 0.4.
        /// </summary>
        private void GetElementDimensions(Element elem, out double lengthMeters, out double widthMeters, out double thicknessMeters)
        {
            lengthMeters = 0.0;
            widthMeters = 0.0;
            thicknessMeters = 0.0;

            // The first name found wins, so "Length" is used over "Foundation Length" when both
            // exist.
            Parameter lParam = elem.LookupParameter("Length") ?? elem.LookupParameter("Foundation Length");
            Parameter wParam = elem.LookupParameter("Width") ?? elem.LookupParameter("Foundation Width");
            Parameter tParam = elem.LookupParameter("Thickness") ?? elem.LookupParameter("Foundation Thickness") ?? elem.LookupParameter("Depth");

            if (lParam == null || wParam == null || tParam == null)
            {
                // The type is fetched only while some parameter is still missing, and it fills
                // only the missing ones.
                ElementType eleType = elem.Document.GetElement(elem.GetTypeId()) as ElementType;
                if (eleType != null)
                {
                    if (lParam == null) lParam = eleType.LookupParameter("Length") ?? eleType.LookupParameter("Foundation Length");
                    if (wParam == null) wParam = eleType.LookupParameter("Width") ?? eleType.LookupParameter("Foundation Width");
                    if (tParam == null) tParam = eleType.LookupParameter("Thickness") ?? eleType.LookupParameter("Foundation Thickness") ?? eleType.LookupParameter("Depth");
                }
            }

            if (lParam != null) lengthMeters = UnitUtils.ConvertFromInternalUnits(lParam.AsDouble(), UnitTypeId.Meters);
            if (wParam != null) widthMeters = UnitUtils.ConvertFromInternalUnits(wParam.AsDouble(), UnitTypeId.Meters);
            if (tParam != null) thicknessMeters = UnitUtils.ConvertFromInternalUnits(tParam.AsDouble(), UnitTypeId.Meters);

            // A non-positive length or width replaces both plan sizes from the bounding box, while
            // a positive thickness from parameters is kept. With no box, all three take the
            // defaults, overwriting any thickness already read.
            if (lengthMeters <= 0 || widthMeters <= 0)
            {
                BoundingBoxXYZ bbox = elem.get_BoundingBox(null);
                if (bbox != null)
                {
                    lengthMeters = UnitUtils.ConvertFromInternalUnits(Math.Abs(bbox.Max.X - bbox.Min.X), UnitTypeId.Meters);
                    widthMeters = UnitUtils.ConvertFromInternalUnits(Math.Abs(bbox.Max.Y - bbox.Min.Y), UnitTypeId.Meters);
                    if (thicknessMeters <= 0) thicknessMeters = UnitUtils.ConvertFromInternalUnits(Math.Abs(bbox.Max.Z - bbox.Min.Z), UnitTypeId.Meters);
                }
                else
                {
                    lengthMeters = 1.5;
                    widthMeters = 1.5;
                    thicknessMeters = 0.4;
                }
            }
        }
    }
}

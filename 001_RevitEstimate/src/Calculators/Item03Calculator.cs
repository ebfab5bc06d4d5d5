/*
 * Produces PCC rows, all at one fixed depth, for three groups in turn. Each structural foundation
 * in the list gets 0.3 m added to its plan size. Each room with area in the document uses its
 * bounding box size. Each structural framing element whose mid-height lies near the plinth levels
 * gets 0.05 m added to its width. Helpers convert parameters, location curves and bounding boxes
 * to metres, with fixed fallbacks. If nothing qualifies, a zero-quantity placeholder row is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace RevitEstimate.Calculators
{
    public class Item03Calculator : IItemCalculator
    {
        /// <summary>
        /// Used only to place the plinth band that selects beams; a null argument becomes a new
        /// ProjectLevels.
        /// </summary>
        private Models.ProjectLevels _levels;

        public Item03Calculator(Models.ProjectLevels levels = null)
        {
            _levels = levels ?? new Models.ProjectLevels();
        }

        public List<Models.EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            var rows = new List<Models.EstimateRowModel>();

            Document doc = collector.FirstOrDefault()?.Document;
            // An empty list has no document, so zero rows are returned, not the placeholder, and
            // totalQty stays 0.
            if (doc == null) return rows;

            double pccDepth = 0.15; // 150 mm depth

            var foundations = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation).ToList();
            foreach (var elem in foundations)
            {
                string name = elem.Name;
                double l, b, h;
                GetElementDimensions(elem, out l, out b, out h);

                // Adds 0.3 m to each plan dimension, so a 1.5 m by 1.5 m footing gives 1.8 × 1.8 ×
                // 0.15 = 0.486 Cum.
                double l_pcc = l + 0.3;
                double b_pcc = b + 0.3;
                
                double qty = l_pcc * b_pcc * pccDepth;
                totalQty += qty;

                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = string.Format("   -> PCC under Foundation: {0} [ID: {1}]", name, elem.Id),
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = l_pcc.ToString("F2"),
                    Width = b_pcc.ToString("F2"),
                    HeightDepth = pccDepth.ToString("F2"),
                    Qty = qty.ToString("F2"),
                    Unit = "Cum",
                    Remarks = "PCC 1:4:8 under foundation with 30cm offset (L+0.3m, W+0.3m), depth 15cm."
                });
            }

            // Rooms are collected from the whole document rather than from the list, and only
            // those with positive area are kept.
            var rooms = new FilteredElementCollector(doc)
                .OfCategory(BuiltInCategory.OST_Rooms)
                .WhereElementIsNotElementType()
                .Cast<Autodesk.Revit.DB.Architecture.Room>()
                .Where(r => r.Area > 0)
                .ToList();

            foreach (var room in rooms)
            {
                // Number is concatenated as is, so a room without one shows empty brackets.
                string rName = room.Name ?? "Room";
                double lengthMeters, widthMeters;
                GetRoomInternalDimensions(room, out lengthMeters, out widthMeters);

                // Uses the room's box size with no offset, so 5 m by 4 m gives 5 × 4 × 0.15 = 3
                // Cum.
                double qty = lengthMeters * widthMeters * pccDepth;
                totalQty += qty;

                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> PCC under Room: " + rName + " [" + room.Number + "]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = lengthMeters.ToString("F2"),
                    Width = widthMeters.ToString("F2"),
                    HeightDepth = pccDepth.ToString("F2"),
                    Qty = qty.ToString("F2"),
                    Unit = "Cum",
                    Remarks = "PCC 1:4:8 under room inner dimensions, depth 15cm."
                });
            }

            double bPlinth = _levels.BottomOfPlinth;
            double tPlinth = _levels.TopOfPlinth;
            // Both levels at zero are read as unset and replaced by a 0 to 0.6 band; any other
            // pair is used as given.
            if (bPlinth == 0 && tPlinth == 0)
            {
                bPlinth = 0.0;
                tPlinth = 0.6;
            }

            var plinthBeams = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming).ToList();
            foreach (var beam in plinthBeams)
            {
                double zCoord = GetElementZCoordinate(beam);
                // Skips beams whose box mid-height lies outside the band widened by 0.2 m on each
                // side. With the default band only centres from -0.2 to 0.8 are kept, and a beam
                // with no box reads as 0 and passes.
                if (zCoord < (bPlinth - 0.2) || zCoord > (tPlinth + 0.2))
                {
                    continue;
                }

                string name = beam.Name;
                // Width comes from the section width parameter; zero or missing values fall back
                // to 3.0 m length and 0.3 m width.
                double cutLength = GetBeamCutLength(beam);
                double width = GetParamVal(beam, BuiltInParameter.STRUCTURAL_SECTION_COMMON_WIDTH);
                if (cutLength <= 0) cutLength = 3.0;
                if (width <= 0) width = 0.3;

                double l_pcc = cutLength;
                // Length is not extended; only width gains 0.05 m, so a 3.0 m by 0.3 m beam gives
                // 3.0 × 0.35 × 0.15 = 0.1575 Cum.
                double b_pcc = width + 0.05;
                double qty = l_pcc * b_pcc * pccDepth;
                totalQty += qty;

                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = string.Format("   -> PCC under Plinth Beam: {0} [ID: {1}]", name, beam.Id),
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = l_pcc.ToString("F2"),
                    Width = b_pcc.ToString("F2"),
                    HeightDepth = pccDepth.ToString("F2"),
                    Qty = qty.ToString("F2"),
                    Unit = "Cum",
                    Remarks = string.Format("PCC under plinth beam (Plinth Level Z: {0:F2}m) with cut length ({1:F2}m), width + 5cm offset ({2:F2}m).", zCoord, l_pcc, b_pcc)
                });
            }

            // This is reached only when no foundation, room or level-matching beam produced a row.
            if (rows.Count == 0)
            {
                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No matching elements found for PCC Item 3]",
                    NosOfFlats = "-",
                    NosOfInstance = "0",
                    Length = "-",
                    Width = "-",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "-",
                    Remarks = "No elements detected."
                });
            }

            return rows;
        }

        /// <summary>
        /// Returns beam length in metres from the first source with a value: a cut length
        /// parameter, the location curve, a curve length or "Length" parameter, then 3.0.
        /// </summary>
        private double GetBeamCutLength(Element beam)
        {
            Parameter p = beam.LookupParameter("Cut Length") ?? beam.get_Parameter(BuiltInParameter.STRUCTURAL_FRAME_CUT_LENGTH);
            if (p != null && p.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            }
            LocationCurve lc = beam.Location as LocationCurve;
            if (lc != null && lc.Curve != null)
            {
                return UnitUtils.ConvertFromInternalUnits(lc.Curve.Length, UnitTypeId.Meters);
            }
            Parameter pl = beam.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH) ?? beam.LookupParameter("Length");
            if (pl != null && pl.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(pl.AsDouble(), UnitTypeId.Meters);
            }
            return 3.0;
        }

        /// <summary>
        /// Unlike the excavation item, this reads instance parameters, then the type's, with no
        /// bounding box fallback, starting from 1.5 m by 1.5 m by 0.4 m.
        /// </summary>
        private void GetElementDimensions(Element elem, out double lengthMeters, out double widthMeters, out double thicknessMeters)
        {
            // The defaults stay only for parameters that are not found; a found parameter is used
            // even if its value is zero.
            lengthMeters = 1.5;
            widthMeters = 1.5;
            thicknessMeters = 0.4;
            // A missing type gives null, and the ?. chains then skip the type lookups.
            Element type = elem.Document.GetElement(elem.GetTypeId());
            // Instance names are tried before the type's, in the order written, and the first
            // match wins.
            Parameter lParam = elem.LookupParameter("Length") ?? elem.LookupParameter("Foundation Length") ?? type?.LookupParameter("Length") ?? type?.LookupParameter("Foundation Length");
            Parameter wParam = elem.LookupParameter("Width") ?? elem.LookupParameter("Foundation Width") ?? type?.LookupParameter("Width") ?? type?.LookupParameter("Foundation Width");
            Parameter tParam = elem.LookupParameter("Thickness") ?? elem.LookupParameter("Foundation Thickness") ?? elem.LookupParameter("Depth") ?? type?.LookupParameter("Thickness") ?? type?.LookupParameter("Foundation Thickness") ?? type?.LookupParameter("Depth");
            if (lParam != null) lengthMeters = UnitUtils.ConvertFromInternalUnits(lParam.AsDouble(), UnitTypeId.Meters);
            if (wParam != null) widthMeters = UnitUtils.ConvertFromInternalUnits(wParam.AsDouble(), UnitTypeId.Meters);
            if (tParam != null) thicknessMeters = UnitUtils.ConvertFromInternalUnits(tParam.AsDouble(), UnitTypeId.Meters);
        }

        private void GetRoomInternalDimensions(Autodesk.Revit.DB.Architecture.Room room, out double lengthMeters, out double widthMeters)
        {
            lengthMeters = 4.0;
            widthMeters = 3.0;
            // A room without a box keeps 4 m by 3 m; otherwise X becomes length and Y becomes
            // width.
            BoundingBoxXYZ bbox = room.get_BoundingBox(null);
            if (bbox != null)
            {
                lengthMeters = UnitUtils.ConvertFromInternalUnits(Math.Abs(bbox.Max.X - bbox.Min.X), UnitTypeId.Meters);
                widthMeters = UnitUtils.ConvertFromInternalUnits(Math.Abs(bbox.Max.Y - bbox.Min.Y), UnitTypeId.Meters);
            }
        }

        /// <summary>
        /// Returns the vertical centre of the bounding box in metres, in model coordinates, or 0
        /// when there is no box.
        /// </summary>
        private double GetElementZCoordinate(Element elem)
        {
            BoundingBoxXYZ bbox = elem.get_BoundingBox(null);
            if (bbox != null)
            {
                return UnitUtils.ConvertFromInternalUnits((bbox.Min.Z + bbox.Max.Z) / 2.0, UnitTypeId.Meters);
            }
            return 0.0;
        }

        private double GetParamVal(Element e, BuiltInParameter param)
        {
            // Returns 0 for an absent or empty parameter so that callers can apply their own
            // defaults.
            Parameter p = e.get_Parameter(param);
            if (p != null && p.HasValue) return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            return 0.0;
        }
    }
}

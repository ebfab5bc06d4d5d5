/*
 * Builds estimate rows for structural framing whose bounding-box centre sits within a narrow band
 * around the plinth top, reporting each beam's top area in square metres as cut length times
 * width. Calculate handles filtering and row building, while the private helpers read elevation,
 * length and width from the model, with hard-coded defaults where data is missing. Areas
 * accumulate in totalQty; when nothing qualifies, a single "0.00" placeholder row is returned
 * instead.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    /// <summary>
    /// Item 15 Calculator: Plinth Longitudinal Beams in S-A*B Profile
    /// Calculates top surface area (cut length x width) of Plinth Level beams (-2001320).
    /// </summary>
    public class Item15Calculator : IItemCalculator
    {
        /// <summary>
        /// Defaults to a new ProjectLevels when the constructor gets null; Calculate uses only
        /// TopOfPlinth.
        /// </summary>
        private ProjectLevels _levels;

        public Item15Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            List<EstimateRowModel> rows = new List<EstimateRowModel>();

            Document doc = collector.FirstOrDefault()?.Document;
            // No first element means no document, so an empty list is returned and totalQty stays
            // 0.
            if (doc == null) return rows;

            var structuralBeams = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming).ToList();

            foreach (var beam in structuralBeams)
            {
                double elemZ = GetElementZCoordinate(beam);
                // Skips beams more than 0.2 m above or 0.3 m below TopOfPlinth; for TopOfPlinth
                // 0.45, Z 0.70 is skipped and Z 0.20 is kept.
                if (elemZ > _levels.TopOfPlinth + 0.2 || elemZ < (_levels.TopOfPlinth - 0.3))
                    continue;

                string famType = beam.Name;
                double cutLength = GetBeamCutLength(beam);
                // Width lookup: "b" then "Width", instance before type, else 0.30 m.
                double width = GetParameterValueByName(beam, "b") ?? GetParameterValueByName(beam, "Width") ?? 0.30;
                
                // A non-positive length from a parameter or curve is replaced by 3.00 m.
                if (cutLength <= 0) cutLength = 3.00;

                // For example 5.00 m x 0.30 m = 1.50 Sqm, which is added to totalQty.
                double topSurfaceArea = cutLength * width;
                totalQty += topSurfaceArea;

                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Plinth Beam Top Surface (Item 15): {famType} [ID: {beam.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = cutLength.ToString("F2"),
                    Width = width.ToString("F2"),
                    HeightDepth = "",
                    Qty = topSurfaceArea.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Plinth beam top surface area (Cut Length={cutLength:F2}m x b={width:F2}m) for Item 15."
                });
            }

            // Only reached when elements are present but no beam falls in the band.
            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No plinth level beams found for Item 15]",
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

        private double GetBeamCutLength(Element beam)
        {
            // The named "Cut Length" wins over the built-in cut length; then come the location
            // curve and then the built-in curve length or "Length", all converted to metres, with
            // 3.0 m if nothing is found.
            Parameter cutLenParam = beam.LookupParameter("Cut Length") ?? beam.get_Parameter(BuiltInParameter.STRUCTURAL_FRAME_CUT_LENGTH);
            if (cutLenParam != null && cutLenParam.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(cutLenParam.AsDouble(), UnitTypeId.Meters);
            }
            LocationCurve locCurve = beam.Location as LocationCurve;
            if (locCurve != null && locCurve.Curve != null)
            {
                return UnitUtils.ConvertFromInternalUnits(locCurve.Curve.Length, UnitTypeId.Meters);
            }
            Parameter lenParam = beam.get_Parameter(BuiltInParameter.STRUCTURAL_FRAME_CURVE_LENGTH) ?? beam.LookupParameter("Length");
            if (lenParam != null && lenParam.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(lenParam.AsDouble(), UnitTypeId.Meters);
            }
            return 3.0;
        }

        private double? GetParameterValueByName(Element elem, string paramName)
        {
            // Falls back to the element type only if the instance lacks the name entirely; an
            // instance parameter that is present but empty returns null. The value is treated as a
            // length in metres.
            Parameter p = elem.LookupParameter(paramName);
            if (p == null)
            {
                ElementType type = elem.Document.GetElement(elem.GetTypeId()) as ElementType;
                if (type != null) p = type.LookupParameter(paramName);
            }
            if (p != null && p.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            }
            return null;
        }

        private double GetElementZCoordinate(Element elem)
        {
            // Uses the model box (no view) and returns its Z midpoint converted to metres, or 0.0
            // when there is no box.
            BoundingBoxXYZ bbox = elem.get_BoundingBox(null);
            if (bbox != null)
            {
                return UnitUtils.ConvertFromInternalUnits((bbox.Min.Z + bbox.Max.Z) / 2.0, UnitTypeId.Meters);
            }
            return 0.0;
        }
    }
}

/*
 * Produces one estimate row per structural framing element whose bounding-box midpoint lies near
 * the plinth top, with quantity equal to cut length times width in square metres. Calculate
 * filters by category and elevation, then takes dimensions from GetBeamCutLength and
 * GetParameterValueByName, which fall back to fixed values when the model lacks them. The
 * unrounded areas are summed into totalQty, and a placeholder row with zero quantity is returned
 * when no beam qualifies.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    /// <summary>
    /// Item 14 Calculator: Plinth Cross-Beams in S-A*B Profile
    /// Calculates top surface area (cut length x width) of Plinth Level beams (-2001320).
    /// </summary>
    public class Item14Calculator : IItemCalculator
    {
        /// <summary>
        /// Only TopOfPlinth is read; a null constructor argument is replaced by a new
        /// ProjectLevels.
        /// </summary>
        private ProjectLevels _levels;

        public Item14Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            List<EstimateRowModel> rows = new List<EstimateRowModel>();

            // An empty collector returns an empty list, without the placeholder row, and totalQty
            // stays 0.
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            var structuralBeams = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming).ToList();

            foreach (var beam in structuralBeams)
            {
                double elemZ = GetElementZCoordinate(beam);
                // The accepted band runs from 0.3 m below to 0.2 m above TopOfPlinth, ends
                // included: with TopOfPlinth 0.45, Z from 0.15 to 0.65 is accepted.
                if (elemZ > _levels.TopOfPlinth + 0.2 || elemZ < (_levels.TopOfPlinth - 0.3))
                    continue;

                string famType = beam.Name;
                double cutLength = GetBeamCutLength(beam);
                // Tries "b", then "Width", each on the instance and then the type; 0.30 m if
                // neither has a value.
                double width = GetParameterValueByName(beam, "b") ?? GetParameterValueByName(beam, "Width") ?? 0.30;
                
                if (cutLength <= 0) cutLength = 3.00;

                // For example 4.20 m x 0.23 m = 0.966, shown as 0.97, while totalQty keeps 0.966.
                double topSurfaceArea = cutLength * width;
                totalQty += topSurfaceArea;

                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Plinth Beam Top Surface (Item 14): {famType} [ID: {beam.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = cutLength.ToString("F2"),
                    Width = width.ToString("F2"),
                    HeightDepth = "",
                    Qty = topSurfaceArea.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Plinth beam top surface area (Cut Length={cutLength:F2}m x b={width:F2}m)."
                });
            }

            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No plinth level beams found for Item 14]",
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
            // Sources in order: "Cut Length", the built-in cut length, the location curve length,
            // then the curve length or "Length", each converted to metres; 3.0 m when none
            // applies.
            Parameter cutLenParam = beam.LookupParameter("Cut Length") ?? beam.get_Parameter(BuiltInParameter.STRUCTURAL_FRAME_CUT_LENGTH);
            if (cutLenParam != null && cutLenParam.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(cutLenParam.AsDouble(), UnitTypeId.Meters);
            }
            // Any LocationCurve returns here, so the curve-length parameters are reached only for
            // elements without one.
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
            // The type is consulted only when the instance has no parameter of that name; an
            // instance parameter without a value gives null. Values are converted as lengths in
            // metres.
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
            BoundingBoxXYZ bbox = elem.get_BoundingBox(null);
            if (bbox != null)
            {
                // Midpoint of the model-geometry box's Z range in metres; elements without a box
                // report 0.0.
                return UnitUtils.ConvertFromInternalUnits((bbox.Min.Z + bbox.Max.Z) / 2.0, UnitTypeId.Meters);
            }
            return 0.0;
        }
    }
}

/*
 * Estimates the weight of superstructure reinforcement steel. From the given elements it keeps
 * rebar whose bounding-box centre lies above TopOfPlinth, reads each bar's length and its type's
 * diameter, and converts them to kilograms. Each bar yields one row and adds its weight to
 * totalQty. If no bar qualifies, a single zero-quantity placeholder row is returned instead.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item21Calculator : IItemCalculator
    {
        /// <summary>
        /// Heights here are compared with the metre values from GetElementZCoordinate, so they must
        /// be given in metres.
        /// </summary>
        private ProjectLevels _levels;

        public Item21Calculator(ProjectLevels levels = null)
        {
            // With no levels passed, a default ProjectLevels is used, so _levels is never null in
            // Calculate.
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            List<EstimateRowModel> rows = new List<EstimateRowModel>();

            Document doc = collector.FirstOrDefault()?.Document;
            // An empty collector returns an empty list with totalQty 0, without even the
            // placeholder row.
            if (doc == null) return rows;

            double topPlinth = _levels.TopOfPlinth;

            var rebarFilter = collector
                .Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Rebar)
                .ToList();

            var superRebar = rebarFilter
                .Where(r => GetElementZCoordinate(r) > topPlinth)
                .ToList();

            if (superRebar.Count > 0)
            {
                foreach (var rebar in superRebar)
                {
                    double lengthInM = GetRebarLength(rebar);
                    double diaInMm = GetRebarDiameter(rebar);

                    // Weight per metre grows with the square of the diameter: a 12 mm bar gives
                    // 144 / 162 ≈ 0.889 kg/m, so a 5 m bar weighs about 4.44 kg.
                    double unitWeightKgPerM = (diaInMm * diaInMm) / 162.0;
                    double weightInKg = lengthInM * unitWeightKgPerM;

                    totalQty += weightInKg;

                    rows.Add(new EstimateRowModel
                    {
                        SNo = "",
                        ItemOfWork = $"   -> Rebar Fe-500D ({diaInMm}mm dia) [ID: {rebar.Id}]",
                        NosOfFlats = "1",
                        NosOfInstance = "1",
                        Length = lengthInM.ToString("F2"),
                        Width = "-",
                        HeightDepth = "-",
                        Qty = weightInKg.ToString("F2"),
                        Unit = "Kg",
                        Remarks = "As per bar bending schedule"
                    });
                }
            }
            else
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> Steel reinforcement for R.C.C. work (Superstructure)",
                    NosOfFlats = "-",
                    NosOfInstance = "-",
                    Length = "-",
                    Width = "-",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "Kg",
                    Remarks = "As per bar bending schedule"
                });
            }

            return rows;
        }

        private double GetRebarLength(Element rebar)
        {
            // Total Bar Length is preferred over Bar Length. If neither has a value, the bar still
            // gets a row but weighs 0.
            Parameter lenParam = rebar.LookupParameter("Total Bar Length") ?? rebar.LookupParameter("Bar Length");
            if (lenParam != null && lenParam.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(lenParam.AsDouble(), UnitTypeId.Meters);
            }
            return 0;
        }

        private double GetRebarDiameter(Element rebar)
        {
            ElementId typeId = rebar.GetTypeId();
            if (typeId != ElementId.InvalidElementId && rebar.Document != null)
            {
                Element barType = rebar.Document.GetElement(typeId);
                if (barType != null)
                {
                    Parameter dia = barType.LookupParameter("Bar Diameter") ?? barType.LookupParameter("Diameter");
                    if (dia != null && dia.HasValue)
                    {
                        return UnitUtils.ConvertFromInternalUnits(dia.AsDouble(), UnitTypeId.Millimeters);
                    }
                }
            }
            // Falls back to 10 mm when the type or its diameter parameter can't be read, so a
            // weight is still computed, about 0.617 kg/m.
            return 10.0;
        }

        private double GetElementZCoordinate(Element elem)
        {
            // Uses the midpoint of the bounding box's height. With no bounding box it returns 0,
            // so such a bar counts as superstructure only when TopOfPlinth is below 0.
            BoundingBoxXYZ bb = elem.get_BoundingBox(null);
            if (bb != null)
            {
                return UnitUtils.ConvertFromInternalUnits((bb.Min.Z + bb.Max.Z) / 2.0, UnitTypeId.Meters);
            }
            return 0;
        }
    }
}

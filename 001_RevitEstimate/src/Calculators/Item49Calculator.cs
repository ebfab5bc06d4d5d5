/*
 * Computes beam formwork from structural framing elements. Each beam at or above plinth level
 * gives two rows, one for both sides and one for the bottom. Length comes from GetBeamCutLength,
 * and width and depth come from GetParameterValueByName, with fixed defaults when these are
 * missing. The level label comes from the same chained elevation bands used for slabs, fed by
 * GetElementZCoordinate. Both areas add to totalQty, and a placeholder row is returned when no
 * beam qualifies.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item49Calculator : IItemCalculator
    {
        /// <summary>
        /// Level elevations for the band table and the plinth cut-off; the constructor never leaves
        /// it null.
        /// </summary>
        private ProjectLevels _levels;

        public Item49Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            // There is no document check here, so an empty collector reaches the placeholder row
            // below instead of returning an empty list.
            var rows = new List<EstimateRowModel>();

            // Setup floor levels
            var floorLevels = new List<FloorLevelInfo>();
            floorLevels.Add(new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop });
            double currentZ = _levels.SlabTop;
            // The bands chain exactly as in the slab centering calculator: a level equal to
            // -8888.0 or 0 is skipped, and the next band starts from the last accepted top.
            if (_levels.FirstFloorSlabTop != -8888.0 && _levels.FirstFloorSlabTop != 0) { floorLevels.Add(new FloorLevelInfo { Name = "FF", BottomZ = currentZ, TopZ = _levels.FirstFloorSlabTop }); currentZ = _levels.FirstFloorSlabTop; }
            if (_levels.SecondFloorSlabTop != -8888.0 && _levels.SecondFloorSlabTop != 0) { floorLevels.Add(new FloorLevelInfo { Name = "SF", BottomZ = currentZ, TopZ = _levels.SecondFloorSlabTop }); currentZ = _levels.SecondFloorSlabTop; }
            if (_levels.ThirdFloorSlabTop != -8888.0 && _levels.ThirdFloorSlabTop != 0) { floorLevels.Add(new FloorLevelInfo { Name = "TF", BottomZ = currentZ, TopZ = _levels.ThirdFloorSlabTop }); currentZ = _levels.ThirdFloorSlabTop; }
            if (_levels.TerraceRoofTop != -8888.0 && _levels.TerraceRoofTop != 0) { floorLevels.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = currentZ, TopZ = _levels.TerraceRoofTop }); }

            // Filter superstructure beams/lintels
            var beams = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming).ToList();

            foreach (var beam in beams)
            {
                double beamZ = GetElementZCoordinate(beam);
                // A 0.1 m allowance keeps beams centred just under plinth top. A beam without a
                // bounding box gets Z 0.0, so with plinth top 0.6 it is excluded (0 < 0.5).
                if (beamZ < _levels.TopOfPlinth - 0.1) continue; // Exclude foundation and plinth beams

                // Unmatched beams fall back to the first (GF) band instead of a separate label, so
                // every kept beam carries a floor name.
                var matchingLevel = floorLevels.FirstOrDefault(f => beamZ >= f.BottomZ - 0.5 && beamZ <= f.TopZ + 0.5) ?? floorLevels.First();
                var levelLabel = matchingLevel.Name;

                double cutLength = GetBeamCutLength(beam);
                // Each dimension is looked up by its short name, then its long name, on the
                // instance or else on the type. Defaults are 0.23 m width and 0.30 m depth.
                double beamWidth = GetParameterValueByName(beam, "b") ?? GetParameterValueByName(beam, "Width") ?? 0.23;
                double beamHeight = GetParameterValueByName(beam, "h") ?? GetParameterValueByName(beam, "Depth") ?? 0.30;

                // This guards against a zero or negative value read from a parameter;
                // GetBeamCutLength already returns 3.0 when it finds nothing.
                if (cutLength <= 0) cutLength = 3.0;

                // 1. Sides: Cut Length * 2 * height
                double sideArea = 2.0 * cutLength * beamHeight;
                totalQty += sideArea;

                // NosOfInstance "2" records the two faces that make up sideArea.
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Formwork for Superstructure Beam ({levelLabel}): {beam.Name} [ID: {beam.Id}] (Sides)",
                    NosOfFlats = "1",
                    NosOfInstance = "2",
                    Length = cutLength.ToString("F2"),
                    Width = "",
                    HeightDepth = beamHeight.ToString("F2"),
                    Qty = sideArea.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Beam shuttering sides in {levelLabel} (Cut Length x 2h)."
                });

                // 2. Bottom: Cut Length * width
                double bottomArea = 1.0 * cutLength * beamWidth;
                totalQty += bottomArea;

                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Formwork for Superstructure Beam ({levelLabel}): {beam.Name} [ID: {beam.Id}] (Bottom)",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = cutLength.ToString("F2"),
                    Width = beamWidth.ToString("F2"),
                    HeightDepth = "",
                    Qty = bottomArea.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Beam bottom shuttering in {levelLabel} (Cut Length x b)."
                });
            }

            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No superstructure beams or lintels found for Item 49]",
                    NosOfFlats = "-",
                    NosOfInstance = "0",
                    Length = "-",
                    Width = "-",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "Sqm",
                    Remarks = "No elements detected."
                });
            }

            return rows;
        }

        private double GetBeamCutLength(Element beam)
        {
            // Fallback order is the "Cut Length" parameter by name, then the built-in cut length,
            // then the location curve length, then the curve length parameter, and finally 3.0 m.
            // Each found value is converted from internal units to metres.
            Parameter cutLengthParam = beam.LookupParameter("Cut Length") ?? beam.get_Parameter(BuiltInParameter.STRUCTURAL_FRAME_CUT_LENGTH);
            if (cutLengthParam != null && cutLengthParam.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(cutLengthParam.AsDouble(), UnitTypeId.Meters);
            }

            if (beam.Location is LocationCurve lc && lc.Curve != null)
            {
                return UnitUtils.ConvertFromInternalUnits(lc.Curve.Length, UnitTypeId.Meters);
            }

            Parameter lenParam = beam.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH) ?? beam.LookupParameter("Length");
            if (lenParam != null && lenParam.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(lenParam.AsDouble(), UnitTypeId.Meters);
            }

            return 3.0;
        }

        /// <summary>
        /// The type is searched only when the instance has no parameter of that name. An instance
        /// parameter without a value returns null without checking the type. Every value is read as
        /// a double and converted as a length in metres.
        /// </summary>
        private double? GetParameterValueByName(Element elem, string paramName)
        {
            Parameter p = elem.LookupParameter(paramName);
            if (p == null)
            {
                var type = elem.Document.GetElement(elem.GetTypeId()) as ElementType;
                if (type != null)
                    p = type.LookupParameter(paramName);
            }
            if (p != null && p.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            }
            return null;
        }

        /// <summary>
        /// Returns the bounding-box mid-height in metres, or 0.0 when the element has no bounding
        /// box.
        /// </summary>
        private double GetElementZCoordinate(Element elem)
        {
            BoundingBoxXYZ bb = elem.get_BoundingBox(null);
            if (bb != null)
            {
                return UnitUtils.ConvertFromInternalUnits((bb.Min.Z + bb.Max.Z) / 2.0, UnitTypeId.Meters);
            }
            return 0.0;
        }

        /// <summary>
        /// An elevation band in metres and the label that the beam rows report.
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
        }
    }
}

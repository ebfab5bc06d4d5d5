/*
 * Computes RCC concrete volume in cubic metres for structural columns, framing above the plinth
 * and floor slabs, and assigns each element to a storey by the elevation of its bounding-box
 * midpoint. Calculate first builds a bottom-to-top list of storey bands from ProjectLevels,
 * starting with GF from TopOfPlinth to SlabTop and appending each enabled upper level. A local
 * findFloor lookup then maps an element's Z to the first band that contains it. Columns take their
 * height from that band, beams use cut length times b times h, and slabs use area times thickness,
 * with one row per element and all volumes summed into totalQty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    /// <summary>
    /// Item 17 Calculator: RCC Columns, Beams, and Slabs
    /// Maps elements to the enabled floor levels by elevation.
    /// </summary>
    public class Item17Calculator : IItemCalculator
    {
        /// <summary>
        /// Elevations in metres; never null after construction, since a null argument is replaced
        /// by a new ProjectLevels.
        /// </summary>
        private ProjectLevels _levels;

        /// <summary>
        /// Helper class to store floor ranges for elevation mapping
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
            /// <summary>
            /// Absolute difference, so the value is non-negative even if a band's top lies below
            /// its bottom; equal elevations give 0.
            /// </summary>
            public double Height { get { return Math.Abs(TopZ - BottomZ); } }
        }

        public Item17Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            List<EstimateRowModel> rows = new List<EstimateRowModel>();

            // An empty collector ends here with an empty list and totalQty 0, skipping the
            // placeholder row.
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            // 1. Construct the list of active floors starting from GF (Plinth level)
            var activeFloors = new List<FloorLevelInfo>();

            // GF level always starts from plinth level elevation
            activeFloors.Add(new FloorLevelInfo
            {
                Name = "GF",
                BottomZ = _levels.TopOfPlinth,
                TopZ = _levels.SlabTop
            });

            // currentTop holds the top of the last band added, so each enabled level starts where
            // the previous enabled one ended. A level equal to -8888.0 or 0.0 is skipped without
            // breaking the chain: for example SlabTop 3.45, FF skipped and SF 6.45 give an SF band
            // from 3.45 to 6.45.
            double currentTop = _levels.SlabTop;

            // FF level mapping if enabled
            if (_levels.FirstFloorSlabTop != -8888.0 && _levels.FirstFloorSlabTop != 0.0)
            {
                activeFloors.Add(new FloorLevelInfo
                {
                    Name = "FF",
                    BottomZ = currentTop,
                    TopZ = _levels.FirstFloorSlabTop
                });
                currentTop = _levels.FirstFloorSlabTop;
            }

            // SF level mapping if enabled
            if (_levels.SecondFloorSlabTop != -8888.0 && _levels.SecondFloorSlabTop != 0.0)
            {
                activeFloors.Add(new FloorLevelInfo
                {
                    Name = "SF",
                    BottomZ = currentTop,
                    TopZ = _levels.SecondFloorSlabTop
                });
                currentTop = _levels.SecondFloorSlabTop;
            }

            // TF level mapping if enabled
            if (_levels.ThirdFloorSlabTop != -8888.0 && _levels.ThirdFloorSlabTop != 0.0)
            {
                activeFloors.Add(new FloorLevelInfo
                {
                    Name = "TF",
                    BottomZ = currentTop,
                    TopZ = _levels.ThirdFloorSlabTop
                });
                currentTop = _levels.ThirdFloorSlabTop;
            }

            // Terrace level mapping if enabled
            if (_levels.TerraceRoofTop != -8888.0 && _levels.TerraceRoofTop != 0.0)
            {
                // Terrace is the last band, so currentTop is not advanced after it.
                activeFloors.Add(new FloorLevelInfo
                {
                    Name = "Terrace",
                    BottomZ = currentTop,
                    TopZ = _levels.TerraceRoofTop
                });
            }

            // Helper lookup function to find which floor level the element belongs to
            Func<double, FloorLevelInfo> findFloor = (zCoord) =>
            {
                // Bands are widened by 0.5 m at both ends and overlap, so the first and lowest
                // match wins. With GF 0.45 to 3.45 and FF 3.45 to 6.45, Z 3.70 falls in GF (up to
                // 3.95) and Z 4.10 in FF. Anything outside every widened band returns null and is
                // skipped.
                return activeFloors.FirstOrDefault(f => zCoord >= (f.BottomZ - 0.5) && zCoord <= (f.TopZ + 0.5));
            };

            // 1. Process Structural Columns (Category ID: -2001330)
            var structuralColumns = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns).ToList();
            foreach (Element col in structuralColumns)
            {
                // The column is placed by its midpoint, not by its base.
                double colZ = GetElementZCoordinate(col);
                FloorLevelInfo floor = findFloor(colZ);

                if (floor == null)
                    continue;

                string famType = col.Name;
                // Section sizes try "b" then "Width", and "h" then "Depth", instance before type,
                // defaulting to 0.30 m each.
                double b = GetParameterValueByName(col, "b") ?? GetParameterValueByName(col, "Width") ?? 0.30;
                double h = GetParameterValueByName(col, "h") ?? GetParameterValueByName(col, "Depth") ?? 0.30;

                // Height comes from the band, not from the column's own geometry: b 0.23 and h
                // 0.45 in a 3.00 m GF band give 0.3105, shown as 0.31. A zero-height band falls
                // back to 3.0 m.
                double unsupportedHeight = floor.Height;
                if (unsupportedHeight <= 0)
                    unsupportedHeight = 3.0;

                double colVol = b * h * unsupportedHeight;
                totalQty += colVol;

                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> RCC Column ({floor.Name}): {famType} [ID: {col.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = unsupportedHeight.ToString("F2"),
                    Width = b.ToString("F2"),
                    HeightDepth = h.ToString("F2"),
                    Qty = colVol.ToString("F2"),
                    Unit = "Cum",
                    Remarks = $"Column height based on {floor.Name} levels ({floor.BottomZ:F2}m to {floor.TopZ:F2}m)."
                });
            }

            // 2. Process Structural Beams above plinth level (Category ID: -2001320)
            var structuralBeamsAll = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming).ToList();
            
            // Beams near the floor top are slab beams, the others are lintel beams
            var beamsAbovePlinth = structuralBeamsAll.Where(b => GetElementZCoordinate(b) > _levels.TopOfPlinth + 0.3).OrderBy(b => GetElementZCoordinate(b)).ToList();
            // Only beams strictly more than 0.3 m above TopOfPlinth are taken, sorted by Z so rows
            // run from lower to higher elevations; the midpoint is computed again for each use.
            foreach (var sb in beamsAbovePlinth)
            {
                double beamZ = GetElementZCoordinate(sb);
                FloorLevelInfo bFloor = findFloor(beamZ);
                if (bFloor == null) continue;
                // Beams within 0.4 m of the band top count as slab beams: in a GF band topping at
                // 3.45, Z 3.30 is a Slab Beam and Z 2.50 is a Lintel Beam.
                string type = beamZ >= bFloor.TopZ - 0.4 ? "Slab Beam" : "Lintel Beam";
                string famType = sb.Name;
                double cutLength = GetBeamCutLength(sb);
                double width = GetParameterValueByName(sb, "b") ?? GetParameterValueByName(sb, "Width") ?? 0.30;
                double depth = GetParameterValueByName(sb, "h") ?? GetParameterValueByName(sb, "Depth") ?? 0.30;
                // A zero or negative length falls back to 3.0 m; volume is length x b x h, for
                // example 4.00 x 0.23 x 0.45 = 0.414.
                if (cutLength <= 0) cutLength = 3.0;
                double beamVol = cutLength * width * depth;
                totalQty += beamVol;
                rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = $"   -> RCC {type} ({bFloor.Name}): {famType} [ID: {sb.Id}]", NosOfFlats = "1", NosOfInstance = "1", Length = cutLength.ToString("F2"), Width = width.ToString("F2"), HeightDepth = depth.ToString("F2"), Qty = beamVol.ToString("F2"), Unit = "Cum", Remarks = $"{type} volume in {bFloor.Name} (Cut Length x b x h)." });
            }

            // 3. Process Floors / Roofs Slabs (Category ID: -2000032)
            var floorsList = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors).ToList();
            // Only floor-category elements whose midpoint is more than 0.5 m above TopOfPlinth
            // count, so slabs within 0.5 m of the plinth top are excluded; the rest are ordered by
            // Z.
            var sortedFloors = floorsList.Where(f => GetElementZCoordinate(f) > (_levels.TopOfPlinth + 0.5)).OrderBy(f => GetElementZCoordinate(f)).ToList();

            foreach (Element floor in sortedFloors)
            {
                double floorZ = GetElementZCoordinate(floor);
                FloorLevelInfo floorLevel = findFloor(floorZ);
                if (floorLevel == null)
                    continue;

                string famType = floor.Name;
                double area = GetFloorArea(floor);
                double thickness = GetFloorThickness(floor);
                // The Length column carries the area and Width shows "-": 12.00 Sqm x 0.125 m
                // gives 1.50 Cum.
                double floorVol = area * thickness;
                totalQty += floorVol;

                rows.Add(new EstimateRowModel
                {
                    SNo = "", 
                    ItemOfWork = $"   -> RCC Slab ({floorLevel.Name}): {famType} [ID: {floor.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = area.ToString("F2"),
                    Width = "-",
                    HeightDepth = thickness.ToString("F2"),
                    Qty = floorVol.ToString("F2"),
                    Unit = "Cum",
                    Remarks = $"Slab volume for {floorLevel.Name} (Area {area:F2} Sqm x Thickness {thickness:F2}m)."
                });
            }

            // Shown only when a non-empty collector yields no column, beam or slab in any band.
            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "", 
                    ItemOfWork = "   -> [No RCC Columns, Beams, or Slabs found in enabled floors]",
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
            // Length order: "Cut Length", the built-in cut length, the location curve, then the
            // curve length or "Length", in metres, with 3.0 m if none applies. The curve is tried
            // before the curve-length parameters.
            Parameter cutLenParam = beam.LookupParameter("Cut Length") ?? beam.get_Parameter(BuiltInParameter.STRUCTURAL_FRAME_CUT_LENGTH);
            if (cutLenParam != null && cutLenParam.HasValue)
                return UnitUtils.ConvertFromInternalUnits(cutLenParam.AsDouble(), UnitTypeId.Meters);
            LocationCurve locCurve = beam.Location as LocationCurve;
            if (locCurve != null && locCurve.Curve != null)
                return UnitUtils.ConvertFromInternalUnits(locCurve.Curve.Length, UnitTypeId.Meters);
            Parameter lenParam = beam.get_Parameter(BuiltInParameter.STRUCTURAL_FRAME_CURVE_LENGTH) ?? beam.LookupParameter("Length");
            if (lenParam != null && lenParam.HasValue)
                return UnitUtils.ConvertFromInternalUnits(lenParam.AsDouble(), UnitTypeId.Meters);
            return 3.0;
        }

        private double? GetParameterValueByName(Element elem, string paramName)
        {
            // A parameter found on the instance is used even without a value, returning null; the
            // type is consulted only when the instance lacks the name.
            Parameter p = elem.LookupParameter(paramName);
            if (p == null)
            {
                ElementType type = elem.Document.GetElement(elem.GetTypeId()) as ElementType;
                if (type != null) p = type.LookupParameter(paramName);
            }
            if (p != null && p.HasValue)
                return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            return null;
        }

        private double GetElementZCoordinate(Element elem)
        {
            // Midpoint of the model-geometry box's Z range in metres, or 0.0 when the element has
            // no box.
            BoundingBoxXYZ bbox = elem.get_BoundingBox(null);
            if (bbox != null)
                return UnitUtils.ConvertFromInternalUnits((bbox.Min.Z + bbox.Max.Z) / 2.0, UnitTypeId.Meters);
            return 0.0;
        }

        private double GetFloorArea(Element floor)
        {
            // Uses the computed host area, then "Area", converted to square metres; 10.0 Sqm when
            // neither has a value.
            Parameter areaParam = floor.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED) ?? floor.LookupParameter("Area");
            if (areaParam != null && areaParam.HasValue)
                return UnitUtils.ConvertFromInternalUnits(areaParam.AsDouble(), UnitTypeId.SquareMeters);
            return 10.0;
        }

        private double GetFloorThickness(Element floor)
        {
            // Instance thickness comes first, then the FloorType's built-in thickness for Floor
            // elements, then 0.15 m.
            Parameter thicknessParam = floor.get_Parameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM) ?? floor.LookupParameter("Thickness");
            if (thicknessParam != null && thicknessParam.HasValue)
                return UnitUtils.ConvertFromInternalUnits(thicknessParam.AsDouble(), UnitTypeId.Meters);
            var floorTyped = floor as Autodesk.Revit.DB.Floor;
            if (floorTyped != null && floorTyped.FloorType != null)
            {
                Parameter typeThk = floorTyped.FloorType.get_Parameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM);
                if (typeThk != null && typeThk.HasValue)
                    return UnitUtils.ConvertFromInternalUnits(typeThk.AsDouble(), UnitTypeId.Meters);
            }
            return 0.15;
        }
    }
}

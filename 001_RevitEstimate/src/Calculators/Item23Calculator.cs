/*
 * Estimates wall plaster area in square metres, split by floor, then subtracts door and window
 * openings. Calculate builds a stack of floor bands from ProjectLevels and clips each wall's
 * bounding-box height to every band. For each wall-and-floor segment that gets plaster, it records
 * the number of plastered sides in a dictionary. The deduction pass reads that dictionary, so it
 * must run after the wall pass: an opening is subtracted only when its host wall has a segment on
 * the floor its centre falls in. The helpers turn Revit parameters into metres and fall back to
 * fixed defaults when nothing is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item23Calculator : IItemCalculator
    {
        /// <summary>
        /// Level heights are compared directly with model coordinates converted to metres, so these
        /// values must be in metres.
        /// </summary>
        private ProjectLevels _levels;

        /// <summary>
        /// With no levels given, a default ProjectLevels is used, so _levels is never null after
        /// construction.
        /// </summary>
        public Item23Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        /// <summary>
        /// Returns the plaster rows and sets totalQty to the net area: wall areas plus negative
        /// opening areas. An empty collector returns an empty list with totalQty 0 and no
        /// placeholder row.
        /// </summary>
        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            var itemRows = new List<EstimateRowModel>();
            var deductRows = new List<EstimateRowModel>();

            var doc = collector.FirstOrDefault()?.Document;
            if (doc == null)
                return rows;

            // Floor bands are stacked: GF runs from TopOfPlinth to SlabTop, and each later band
            // starts at the top of the last band added.
            var floors = new List<FloorLevelInfo>
            {
                new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop }
            };
            var prevZ = _levels.SlabTop;
            if (_levels.FirstFloorSlabTop != -8888.0 && _levels.FirstFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "FF", BottomZ = prevZ, TopZ = _levels.FirstFloorSlabTop });
                prevZ = _levels.FirstFloorSlabTop;
            }
            // A level of exactly -8888.0 or 0 is skipped and does not move prevZ. So if FF is
            // skipped and SF is 9.0, SF spans from SlabTop to 9.0.
            if (_levels.SecondFloorSlabTop != -8888.0 && _levels.SecondFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "SF", BottomZ = prevZ, TopZ = _levels.SecondFloorSlabTop });
                prevZ = _levels.SecondFloorSlabTop;
            }
            if (_levels.ThirdFloorSlabTop != -8888.0 && _levels.ThirdFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "TF", BottomZ = prevZ, TopZ = _levels.ThirdFloorSlabTop });
                prevZ = _levels.ThirdFloorSlabTop;
            }
            if (_levels.TerraceRoofTop != -8888.0 && _levels.TerraceRoofTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = prevZ, TopZ = _levels.TerraceRoofTop });
            }

            // Only Wall instances are taken; an in-place wall family in the walls category is left out.
            var walls = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls).OfType<Wall>().ToList();
            
            // Filled only for segments that produced a plaster row. The deduction pass uses it to
            // find the host wall's segment and its side count, keyed once per wall per band.
            var wallTrackColumns = new Dictionary<string, int>(); // key: WallId_FloorName, value: columns count

            foreach (var wall in walls)
            {
                double thickness = GetWallThickness(wall);
                // For example, 0.23 gives 1 and 0.115 gives 2. The 0.23 fallback from
                // GetWallThickness also gives 1.
                int columns = (thickness >= 0.22) ? 1 : 2; // 1 side for 230mm, 2 sides for 115mm

                var bbox = wall.get_BoundingBox(null);
                if (bbox == null) continue;

                // The model bounding box gives the wall's vertical extent, converted from Revit's
                // internal feet to metres so it can be compared with the band limits.
                double wallBottomZ = UnitUtils.ConvertFromInternalUnits(bbox.Min.Z, UnitTypeId.Meters);
                double wallTopZ = UnitUtils.ConvertFromInternalUnits(bbox.Max.Z, UnitTypeId.Meters);

                foreach (var floor in floors)
                {
                    // Overlap of wall and band: a wall from 0.0 to 7.0 against FF from 3.45 to
                    // 6.45 gives 3.0 m. A wall ending below the band gives a negative height.
                    double intersectBottom = Math.Max(wallBottomZ, floor.BottomZ);
                    double intersectTop = Math.Min(wallTopZ, floor.TopZ);
                    double height = intersectTop - intersectBottom;

                    // Overlaps of 0.05 m or less are ignored, so a wall that only touches a level
                    // adds no sliver segment and no dictionary entry.
                    if (height > 0.05) // Segment exists on this floor
                    {
                        // The full wall length is used for every floor segment; only the height is
                        // clipped per band.
                        var wallLength = GetWallLength(wall);
                        if (wallLength <= 0) wallLength = 3.0; // Default fallback

                        // For example, a 115 mm wall 4.0 m long with 3.0 m inside a band gives 4.0
                        // × 3.0 × 2 = 24.00 sqm.
                        double plasterArea = wallLength * height * columns;
                        totalQty += plasterArea;

                        string wallKey = $"{wall.Id}_{floor.Name}";
                        wallTrackColumns[wallKey] = columns;

                        string sides = columns == 2 ? "Both Sides" : "Inner Side";

                        itemRows.Add(new EstimateRowModel
                        {
                            SNo = "",
                            ItemOfWork = $"   -> Plaster ({sides}) on {thickness * 1000.0:F0}mm Wall ({floor.Name}): {wall.Name} [ID: {wall.Id}]",
                            NosOfFlats = "1",
                            NosOfInstance = columns.ToString(),
                            Length = wallLength.ToString("F2"),
                            Width = "",
                            HeightDepth = height.ToString("F2"),
                            Qty = plasterArea.ToString("F2"),
                            Unit = "Sqm",
                            Remarks = $"Plaster Area ({sides}) in {floor.Name} (L={wallLength:F2}m x H={height:F2}m)."
                        });
                    }
                }
            }

            // Deduct Doors and Windows
            var fixtures = collector.Where(e => e is FamilyInstance && e.Category != null && (e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors || e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows))
                                   .Cast<FamilyInstance>().ToList();

            // Each door or window is deducted at most once, using the side count of the host wall
            // segment it sits in. Fixtures without a host or bounding box are skipped.
            foreach (var inst in fixtures)
            {
                if (inst.Host == null) continue;

                // Determine which floor this fixture falls on based on its Z center
                var instBbox = inst.get_BoundingBox(null);
                if (instBbox == null) continue;

                double instCenterZ = UnitUtils.ConvertFromInternalUnits((instBbox.Min.Z + instBbox.Max.Z) / 2.0, UnitTypeId.Meters);

                // The ±0.5 m tolerance makes neighbouring bands overlap, and FirstOrDefault takes
                // the lower one. With GF 0.45–3.45 and FF 3.45–6.45, a centre at 3.7 lands in GF.
                var targetFloor = floors.FirstOrDefault(f => instCenterZ >= f.BottomZ - 0.5 && instCenterZ <= f.TopZ + 0.5);
                if (targetFloor == null) continue;

                string key = $"{inst.Host.Id}_{targetFloor.Name}";
                if (!wallTrackColumns.ContainsKey(key)) continue; // Wall on this floor doesn't count or wasn't plastered

                int columns = wallTrackColumns[key];

                // Width tries 'Width', then 'Rough Width', then 1.0 m. A parameter found with a
                // value of 0 counts as missing and falls through.
                double width = GetDimensionFromTypeOrInstance(inst, "Width");
                if (width == 0) width = GetDimensionFromTypeOrInstance(inst, "Rough Width");
                if (width == 0) width = 1.0;

                // Height follows the same chain, with a 2.1 m default.
                double height = GetDimensionFromTypeOrInstance(inst, "Height");
                if (height == 0) height = GetDimensionFromTypeOrInstance(inst, "Rough Height");
                if (height == 0) height = 2.1;

                // For example, a 1.0 × 2.1 opening in a two-sided wall deducts 4.20 sqm from
                // totalQty.
                double deductValue = -1.0 * (width * height * columns); // Negative area
                totalQty += deductValue;

                deductRows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Deduct Plaster {inst.Category.Name} ({targetFloor.Name}): {inst.Name} [ID: {inst.Id}]",
                    NosOfFlats = "-",
                    NosOfInstance = columns.ToString(),
                    Length = width.ToString("F2"),
                    Width = "",
                    HeightDepth = height.ToString("F2"),
                    Qty = deductValue.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Deducted from {targetFloor.Name} segment of wall [ID: {inst.Host.Id}] ({columns} side/s)."
                });
            }

            // A deduction needs a matching wall segment, so deductRows can only be non-empty when
            // itemRows is. The separator row appears only when both have rows.
            if (itemRows.Count > 0)
            {
                rows.AddRange(itemRows);
                if (deductRows.Count > 0)
                {
                    rows.Add(new EstimateRowModel
                    {
                        SNo = "",
                        ItemOfWork = "   -> --- DEDUCTIONS FOR DOORS & WINDOWS ---",
                        NosOfFlats = "-",
                        NosOfInstance = "-",
                        Length = "-",
                        Width = "-",
                        HeightDepth = "-",
                        Qty = "-",
                        Unit = "-",
                        Remarks = "Negative areas applied."
                    });
                    rows.AddRange(deductRows);
                }
            }
            else
            {
                // The placeholder row with Qty 0.00 keeps the item visible in the estimate. No
                // wall segment and no deduction was counted, so totalQty stays 0.
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No walls found for Item 23]",
                    NosOfFlats = "-",
                    NosOfInstance = "0",
                    Length = "-",
                    Width = "",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "-",
                    Remarks = "No elements detected."
                });
            }

            return rows;
        }

        /// <summary>
        /// Returns a length in metres from the type's parameter if it has a value, otherwise from
        /// the instance's, otherwise 0.0, which callers treat as not found. A type value wins over
        /// an instance value of the same name.
        /// </summary>
        private double GetDimensionFromTypeOrInstance(FamilyInstance inst, string paramName)
        {
            // Look in Type Symbol first
            if (inst.Symbol != null)
            {
                Parameter p = inst.Symbol.LookupParameter(paramName);
                if (p != null && p.HasValue)
                    return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            }
            // Look in instance parameters
            Parameter pInst = inst.LookupParameter(paramName);
            if (pInst != null && pInst.HasValue)
                return UnitUtils.ConvertFromInternalUnits(pInst.AsDouble(), UnitTypeId.Meters);

            return 0.0;
        }

        /// <summary>
        /// Length in metres, tried in order: the built-in curve length, a parameter named 'Length',
        /// then the location curve. Returns 3.0 m when none is available. The ?? falls through only
        /// when the built-in parameter is absent; if it exists without a value, the location curve
        /// is tried.
        /// </summary>
        private double GetWallLength(Wall wall)
        {
            var param = wall.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH) ?? wall.LookupParameter("Length");
            if (param != null && param.HasValue)
                return UnitUtils.ConvertFromInternalUnits(param.AsDouble(), UnitTypeId.Meters);

            if (wall.Location is LocationCurve lc && lc.Curve != null)
                return UnitUtils.ConvertFromInternalUnits(lc.Curve.Length, UnitTypeId.Meters);

            return 3.0;
        }

        /// <summary>
        /// Total thickness in metres: the compound structure width when the type has one, then the
        /// type's 'Width', then the instance's 'Width'. The last resort is 0.23 m, which Calculate
        /// treats as a one-sided wall.
        /// </summary>
        private double GetWallThickness(Wall wall)
        {
            var type = wall.WallType;
            if (type != null)
            {
                var cs = type.GetCompoundStructure();
                if (cs != null)
                {
                    return UnitUtils.ConvertFromInternalUnits(cs.GetWidth(), UnitTypeId.Meters);
                }
                var widthParam = type.LookupParameter("Width");
                if (widthParam != null && widthParam.HasValue)
                    return UnitUtils.ConvertFromInternalUnits(widthParam.AsDouble(), UnitTypeId.Meters);
            }
            var instWidthParam = wall.LookupParameter("Width");
            if (instWidthParam != null && instWidthParam.HasValue)
                return UnitUtils.ConvertFromInternalUnits(instWidthParam.AsDouble(), UnitTypeId.Meters);

            return 0.23;
        }

        /// <summary>
        /// One named vertical band in metres, used to clip wall heights and to place openings.
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
            /// <summary>
            /// Absolute value, so it stays positive even if TopZ lies below BottomZ.
            /// </summary>
            public double Height => Math.Abs(TopZ - BottomZ);
        }
    }
}

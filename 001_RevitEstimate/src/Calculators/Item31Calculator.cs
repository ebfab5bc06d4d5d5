/*
 * Estimates the timber volume of door and window frames among the given elements. For each opening
 * it finds a floor label from the centre height of its bounding box, reads width and height with
 * fallbacks, and takes the frame length as width plus two heights. Volume is that length times a
 * fixed 5 cm section times the host wall's thickness plus 2.7 cm, with the thickness coming from
 * GetWallThickness. Each opening gives one row in cubic metres, their sum is returned through
 * totalQty, and a placeholder row stands in when nothing was counted.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item31Calculator : IItemCalculator
    {
        private ProjectLevels _levels;

        public Item31Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();

            var doc = collector.FirstOrDefault()?.Document;
            // An empty element list returns no rows at all, not even the placeholder, and totalQty
            // stays 0.
            if (doc == null) return rows;

            // Same floor banding as the tiling item: levels equal to -8888 or 0 are skipped, and
            // each band starts at the previous band's top.
            var floorLevels = new List<FloorLevelInfo>();
            floorLevels.Add(new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop });
            double currentBottom = _levels.SlabTop;
            if (_levels.FirstFloorSlabTop != -8888 && _levels.FirstFloorSlabTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo { Name = "FF", BottomZ = currentBottom, TopZ = _levels.FirstFloorSlabTop });
                currentBottom = _levels.FirstFloorSlabTop;
            }
            if (_levels.SecondFloorSlabTop != -8888 && _levels.SecondFloorSlabTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo { Name = "SF", BottomZ = currentBottom, TopZ = _levels.SecondFloorSlabTop });
                currentBottom = _levels.SecondFloorSlabTop;
            }
            if (_levels.ThirdFloorSlabTop != -8888 && _levels.ThirdFloorSlabTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo { Name = "TF", BottomZ = currentBottom, TopZ = _levels.ThirdFloorSlabTop });
                currentBottom = _levels.ThirdFloorSlabTop;
            }
            if (_levels.TerraceRoofTop != -8888 && _levels.TerraceRoofTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = currentBottom, TopZ = _levels.TerraceRoofTop });
            }

            // Collect door and window FamilyInstances from the given elements
            var openings = collector
                .Where(e => e is FamilyInstance && e.Category != null && (
                       e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors ||
                       e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows))
                .Cast<FamilyInstance>()
                .ToList();
            foreach (var fi in openings)
            {
                // Calculate center Z of opening bounding box
                var bbox = fi.get_BoundingBox(null);
                // Openings without a model bounding box cannot be placed on a floor and are left
                // out of both the rows and the total.
                if (bbox == null) continue;

                double openingZ = UnitUtils.ConvertFromInternalUnits((bbox.Min.Z + bbox.Max.Z) / 2.0, UnitTypeId.Meters);
                // The first band in list order that contains the centre (with 0.5 m tolerance)
                // wins, and a centre outside every band is labelled GF.
                var floor = floorLevels.FirstOrDefault(f => openingZ >= (f.BottomZ - 0.5) && openingZ <= (f.TopZ + 0.5)) ?? floorLevels.First();

                double width = GetDimensionFromTypeOrInstance(fi, "Width");
                // Width tries the Width parameter, then Rough Width, then 1.0 m; height below
                // follows the same chain, ending at 2.1 m.
                if (width == 0) width = GetDimensionFromTypeOrInstance(fi, "Rough Width");
                if (width == 0) width = 1.0; // Standard default

                double height = GetDimensionFromTypeOrInstance(fi, "Height");
                if (height == 0) height = GetDimensionFromTypeOrInstance(fi, "Rough Height");
                if (height == 0) height = 2.1; // Standard default

                // Length + 2 x Height
                double length = width + (2.0 * height);

                // Assume 5cm thickness, and frame projection of thickness of the wall
                double thickness = 0.05;
                double wallThickness = 0.23; // Standard 9 inch if undeterminable
                Wall hostWall = null;
                // Only a wall host supplies a thickness; openings hosted on anything else, or
                // unhosted, keep the 0.23 m default.
                if (fi.Host is Wall w) hostWall = w;
                if (hostWall != null)
                {
                    wallThickness = GetWallThickness(hostWall);
                }
                double projection = wallThickness + 0.027; // Sticking out on both sides (1.35cm per side = 2.7cm total)

                // Example: a 0.9 x 2.1 m door in a 0.23 m wall gives length 0.9 + 4.2 = 5.1,
                // projection 0.257 and volume 5.1 x 0.05 x 0.257 = 0.0655, shown as 0.07 Cum.
                double volumeQty = length * thickness * projection;
                totalQty += volumeQty;

                // Category cannot be null here, because the filter that built the openings list
                // required it.
                string catName = fi.Category.Name;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Wood Frame ({catName}) ({floor.Name}): {fi.Name} [ID: {fi.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = $"{length:F2}",
                    Width = $"{thickness:F2}",
                    HeightDepth = $"{projection:F2}",
                    Qty = $"{volumeQty:F2}",
                    Unit = "Cum",
                    Remarks = $"Second class teak wood frame. Length = Width ({width:F2}) + 2 x Height ({height:F2}) = {length:F2}m."
                });
            }

            // Covers both the case of no openings at all and the case where every opening lacked a
            // bounding box.
            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No Doors or Windows found for Item 31 Wood Work]",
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
        /// Type parameter first, then instance parameter, else 0 for the caller's fallbacks; the
        /// null-conditional skips the type lookup when Symbol is null.
        /// </summary>
        private double GetDimensionFromTypeOrInstance(FamilyInstance inst, string paramName)
        {
            var pType = inst.Symbol?.LookupParameter(paramName);
            if (pType != null && pType.HasValue) return UnitUtils.ConvertFromInternalUnits(pType.AsDouble(), UnitTypeId.Meters);
            Parameter pInst = inst.LookupParameter(paramName);
            if (pInst != null && pInst.HasValue) return UnitUtils.ConvertFromInternalUnits(pInst.AsDouble(), UnitTypeId.Meters);
            return 0;
        }

        /// <summary>
        /// Resolves thickness in metres in this order: the type's compound structure width, the
        /// type's Width parameter, the wall's own Width parameter, then 0.23. A type with neither a
        /// compound structure nor a Width value still falls through to the instance lookup.
        /// </summary>
        private double GetWallThickness(Wall wall)
        {
            var wt = wall.WallType;
            if (wt != null)
            {
                CompoundStructure cs = wt.GetCompoundStructure();
                if (cs != null)
                    return UnitUtils.ConvertFromInternalUnits(cs.GetWidth(), UnitTypeId.Meters);
                // Fallback: read "Width" parameter on the wall type
                Parameter pWidth = wt.LookupParameter("Width");
                if (pWidth != null && pWidth.HasValue)
                    return UnitUtils.ConvertFromInternalUnits(pWidth.AsDouble(), UnitTypeId.Meters);
            }
            // Last-resort fallback: read directly from wall's own "Width" instance parameter
            Parameter pInstW = wall.LookupParameter("Width");
            if (pInstW != null && pInstW.HasValue)
                return UnitUtils.ConvertFromInternalUnits(pInstW.AsDouble(), UnitTypeId.Meters);
            return 0.23;
        }

        /// <summary>
        /// Floor name with its lower and upper bounds; the bounds serve only the lookup, and only
        /// Name reaches the output rows.
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
        }
    }
}

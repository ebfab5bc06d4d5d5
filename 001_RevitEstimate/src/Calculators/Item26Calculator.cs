/*
 * Estimates Kota stone finish in square metres for rooms whose names mark them as open, stilt,
 * courtyard or parking areas, and for stairs. Calculate builds a chain of floor bands from
 * ProjectLevels and files each qualifying room under a band by its level elevation. It then
 * derives two skirting strips from the room area alone. Stairs come only from the passed elements
 * and get tread, riser and landing rows, using parameter values or fixed defaults. Every row's
 * quantity is summed into totalQty, and a single placeholder row stands in when nothing qualifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    /// <summary>
    /// Item 26: Kota stone finish for skirting of open/stilt/courtyard/parking rooms and for stair treads/risers/landings.
    /// A. Long-dimension sides of a room → Qty = 2 * Length * 0.1m (skirting height)
    /// B. Short-dimension sides of a room → Qty = 2 * Breadth * 0.1m
    /// </summary>
    public class Item26Calculator : IItemCalculator
    {
        /// <summary>
        /// Height band for one storey. Name goes into each row's label, and BottomZ and TopZ bound
        /// the elevation match against level heights in metres.
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
        }

        /// <summary>
        /// Heights that define the floor bands. The constructor substitutes a default ProjectLevels
        /// when none is given, so this is never null inside Calculate.
        /// </summary>
        private ProjectLevels _levels;

        public Item26Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        /// <summary>
        /// Returns display rows and, through totalQty, the sum of every row's quantity. The
        /// elements in collector supply both the document and any rooms and stairs to price.
        /// </summary>
        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            // The document comes from the first element. An empty list, or a first element with no
            // document, returns an empty list, without even the placeholder row, and totalQty
            // stays 0.
            var doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;
            
            var floors = new List<FloorLevelInfo>();
            // GF always exists, from TopOfPlinth to SlabTop, and each later band starts where the
            // previous kept band ended.
            floors.Add(new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop });
            double currentBottom = _levels.SlabTop;
            // A level equal to -8888.0 or 0 is skipped without moving currentBottom. For example,
            // with no first floor set, SF runs from SlabTop up to SecondFloorSlabTop.
            if (_levels.FirstFloorSlabTop != -8888.0 && _levels.FirstFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "FF", BottomZ = currentBottom, TopZ = _levels.FirstFloorSlabTop }); currentBottom = _levels.FirstFloorSlabTop; }
            if (_levels.SecondFloorSlabTop != -8888.0 && _levels.SecondFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "SF", BottomZ = currentBottom, TopZ = _levels.SecondFloorSlabTop }); currentBottom = _levels.SecondFloorSlabTop; }
            if (_levels.ThirdFloorSlabTop != -8888.0 && _levels.ThirdFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "TF", BottomZ = currentBottom, TopZ = _levels.ThirdFloorSlabTop }); currentBottom = _levels.ThirdFloorSlabTop; }
            // Terrace is the last band, so currentBottom is not advanced after it.
            if (_levels.TerraceRoofTop != -8888.0 && _levels.TerraceRoofTop != 0) { floors.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = currentBottom, TopZ = _levels.TerraceRoofTop }); }

            // Rooms are taken from the passed elements. All rooms in the document are used only
            // when none were passed, so a caller that passes rooms limits the estimate to them.
            var rooms = collector.Where(e => e is Autodesk.Revit.DB.Architecture.Room).Cast<Autodesk.Revit.DB.Architecture.Room>().ToList();
            if (rooms.Count == 0)
            {
                rooms = new FilteredElementCollector(doc)
                    .OfCategory(BuiltInCategory.OST_Rooms)
                    .Cast<Room>()
                    .ToList();
            }

            // One height in metres applies to both strips of every room.
            double plinthHeight = 0.1; // 100mm skirting height

            foreach (var room in rooms)
            {
                string name = room.Name ?? "";
                string lowerName = name.ToLower();

                // Names are matched as lowercase substrings, so any name containing one of the
                // four words, such as "Open Kitchen", qualifies.
                bool isStilt = lowerName.Contains("open") || lowerName.Contains("stilt") || lowerName.Contains("courtyard") || lowerName.Contains("parking");
                if (!isStilt) continue;

                // The level elevation is converted from Revit internal units to metres so it can
                // be compared with the band limits.
                double roomZ = room.Level != null ? UnitUtils.ConvertFromInternalUnits(room.Level.Elevation, UnitTypeId.Meters) : 0;
                // Bands are widened by 0.5 m at each end and the last match wins, so a level near
                // a boundary goes to the upper floor. A room with no match, or with no level
                // (taken as Z 0), is filed under GF.
                FloorLevelInfo matchedFloor = floors.LastOrDefault(f => roomZ >= f.BottomZ - 0.5 && roomZ <= f.TopZ + 0.5) ?? floors.First();

                // Calculate dimensions
                double areaSqM = UnitUtils.ConvertFromInternalUnits(room.Area, UnitTypeId.SquareMeters);
                // Rooms reporting zero area, such as unplaced or unbounded ones, are skipped
                // without producing any row.
                if (areaSqM <= 0) continue;

                // The room is treated as a rectangle whose long side is 10% longer than the side
                // of a square of equal area, and the short side makes up the area. For example, 16
                // sqm gives side1 = round(4 × 1.1, 2) = 4.40 and side2 = round(16 / 4.40, 2) =
                // 3.64.
                double sideRaw = Math.Sqrt(areaSqM);
                double side1 = Math.Round(sideRaw * 1.1, 2);
                double side2 = Math.Round(areaSqM / side1, 2);

                // Qty x 2
                double qty1 = 2.0 * side1 * plinthHeight;
                // With those sides, qty1 = 2 × 4.40 × 0.1 = 0.88 and qty2 = 2 × 3.64 × 0.1 =
                // 0.728, shown as 0.73.
                double qty2 = 2.0 * side2 * plinthHeight;
                // totalQty keeps the unrounded values, so it can differ slightly from the sum of
                // the printed two-decimal quantities.
                totalQty += qty1 + qty2;

                // One row covers both long sides. NosOfInstance "2" records the pair, which is
                // already multiplied into Qty.
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Skirting (Length sides) in {name} ({matchedFloor.Name}) [ID: {room.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "2",
                    Length = side1.ToString("F2"),
                    Width = "",
                    HeightDepth = plinthHeight.ToString("F2"),
                    Qty = qty1.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Skirting: 2 x L ({side1}m) x H ({plinthHeight}m)."
                });

                // Matching row for the two short sides, built from side2.
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Skirting (Breadth sides) in {name} ({matchedFloor.Name}) [ID: {room.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "2",
                    Length = side2.ToString("F2"),
                    Width = "",
                    HeightDepth = plinthHeight.ToString("F2"),
                    Qty = qty2.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Skirting: 2 x B ({side2}m) x H ({plinthHeight}m)."
                });
            }

            // Process Stairs
            var stairs = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Stairs).ToList();
            // Stairs are taken only from the passed elements, with no document fallback. They are
            // not filtered by name, so every stair found gets three rows.
            foreach (var stair in stairs)
            {
                string stairName = stair.Name;
                ElementId stairId = stair.Id;

                // Retrieve actual risers and treads counts from instance parameters
                int risers = GetParameterInt(stair, "Actual Risers");
                // A missing, unset or non-positive riser count falls back to 15, and the tread
                // count below falls back to 14.
                if (risers <= 0) risers = 15;

                int treads = GetParameterInt(stair, "Actual Treads");
                if (treads <= 0) treads = 14;

                // Length parameters are read in metres by GetParameterDouble, and each missing or
                // non-positive value takes the default on its line.
                double riserHeight = GetParameterDouble(stair, "Actual Riser Height");
                if (riserHeight <= 0) riserHeight = 0.15; // 150mm default

                double treadDepth = GetParameterDouble(stair, "Actual Tread Depth");
                if (treadDepth <= 0) treadDepth = 0.25; // 250mm default

                double stairWidth = GetParameterDouble(stair, "Width");
                if (stairWidth <= 0) stairWidth = 1.2; // 1200mm default

                // 1. Kota Stone Finish on Treads (Horizontal Surface)
                double treadsQty = treads * treadDepth * stairWidth;
                // With all defaults, the tread area is 14 × 0.25 × 1.2 = 4.20 sqm.
                totalQty += treadsQty;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Kota Stone Finish on Treads for Stair: {stairName} [ID: {stairId}]",
                    NosOfFlats = "1",
                    NosOfInstance = treads.ToString(),
                    Length = treadDepth.ToString("F2"),
                    Width = stairWidth.ToString("F2"),
                    HeightDepth = "",
                    Qty = treadsQty.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Stair treads finishing ({treads} treads x Depth={treadDepth}m x Width={stairWidth}m)."
                });

                // 2. Kota Stone Finish on Risers (Vertical Surface)
                double risersQty = risers * riserHeight * stairWidth;
                // With all defaults, the riser area is 15 × 0.15 × 1.2 = 2.70 sqm.
                totalQty += risersQty;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Kota Stone Finish on Risers for Stair: {stairName} [ID: {stairId}]",
                    NosOfFlats = "1",
                    NosOfInstance = risers.ToString(),
                    Length = stairWidth.ToString("F2"),
                    Width = "",
                    HeightDepth = riserHeight.ToString("F2"),
                    Qty = risersQty.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Stair risers finishing ({risers} risers x Height={riserHeight}m x Width={stairWidth}m)."
                });

                // 3. Landing Area finish (approximate based on bounding box)
                double landingArea = GetLandingArea(stair);
                // Each stair adds one landing row, whose area is the estimate from GetLandingArea.
                // Length repeats that area.
                totalQty += landingArea;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Kota Stone Finish on Landing for Stair: {stairName} [ID: {stairId}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = landingArea.ToString("F2"),
                    Width = "",
                    HeightDepth = "",
                    Qty = landingArea.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Stair landing stone finishing area ({landingArea:F2} Sqm)."
                });
            }

            // The placeholder appears only when no room and no stair produced a row, and it adds
            // nothing to totalQty.
            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "    -> [No matching rooms or stairs found for Item 26]",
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

        /// <summary>
        /// Returns the named parameter as an integer, or 0 when the element lacks it or it has no
        /// value. Callers treat 0 as a signal to use their default.
        /// </summary>
        private int GetParameterInt(Element elem, string paramName)
        {
            Parameter p = elem.LookupParameter(paramName);
            if (p != null && p.HasValue)
            {
                return p.AsInteger();
            }
            return 0;
        }

        /// <summary>
        /// Reads a length parameter and converts it from internal units to metres. Returns 0 when
        /// the parameter is absent or unset.
        /// </summary>
        private double GetParameterDouble(Element elem, string paramName)
        {
            Parameter p = elem.LookupParameter(paramName);
            if (p != null && p.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            }
            return 0;
        }

        /// <summary>
        /// Estimates the landing as 30% of the stair's plan bounding box. For example, a 3 m by 5 m
        /// box gives round(15 × 0.3, 2) = 4.50 sqm.
        /// </summary>
        private double GetLandingArea(Element stair)
        {
            try
            {
                // Passing null asks for the model bounding box rather than one tied to a view.
                BoundingBoxXYZ bb = stair.get_BoundingBox(null);
                if (bb != null)
                {
                    double w = UnitUtils.ConvertFromInternalUnits(bb.Max.X - bb.Min.X, UnitTypeId.Meters);
                    double h = UnitUtils.ConvertFromInternalUnits(bb.Max.Y - bb.Min.Y, UnitTypeId.Meters);
                    if (w > 0 && h > 0)
                    {
                        return Math.Round(w * h * 0.3, 2);
                    }
                }
            }
            catch { }
            // 1.5 sqm is returned when there is no bounding box, when either plan dimension is not
            // positive, or when the lookup throws.
            return 1.5;
        }
    }
}

/*
 * Turns per-room fixture counts, elevations and geometry into a fixed list of priced estimate rows
 * for plumbing work. GenerateEstimate first totals the fixtures across the supplied rooms and
 * emits one fixture row per item. It then derives pipe lengths for water supply, sanitary, waste
 * water and rain water from fixed per-room or per-fixture allowances and from floor-elevation
 * differences. Water-supply pipe codes and rates come from the static PipeDatabase through
 * GetPipeInfo, while the other pipe groups use fixed codes and rates with the chosen material and
 * diameter only written into the description. No state is kept between calls apart from that
 * read-only table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using RevitEstimate.Core;

namespace RevitEstimate.PlumbingModule {

    // -----------------------------------------------------------------------
    // PLUMBING DSR CALCULATOR
    // -----------------------------------------------------------------------
    public static class PlumbingDsrCalculator {
        /// <summary>
        /// Lookup table keyed by material, a hyphen and diameter text, e.g. "GI-25 mm", giving the
        /// code, rate per metre and description used for the three water-supply pipe rows. Keys are
        /// matched exactly and case-sensitively, so "GI-25mm" or "gi-25 mm" would miss and fall
        /// back to the default entry.
        /// </summary>
        private static Dictionary<string, DsrPipeInfo> PipeDatabase = new Dictionary<string, DsrPipeInfo> {
            { "CPVC-15 mm", new DsrPipeInfo { Code = "18.7.1", Rate = 275.00, Desc = "Providing and fixing Chlorinated Polyvinyl Chloride (CPVC) pipes... 15 mm nominal bore" } },
            { "CPVC-20 mm", new DsrPipeInfo { Code = "18.7.2", Rate = 335.00, Desc = "Providing and fixing Chlorinated Polyvinyl Chloride (CPVC) pipes... 20 mm nominal bore" } },
            { "CPVC-25 mm", new DsrPipeInfo { Code = "18.7.3", Rate = 401.55, Desc = "Providing and fixing Chlorinated Polyvinyl Chloride (CPVC) pipes... 25 mm nominal bore" } },
            { "CPVC-32 mm", new DsrPipeInfo { Code = "18.7.4", Rate = 518.75, Desc = "Providing and fixing Chlorinated Polyvinyl Chloride (CPVC) pipes... 32 mm nominal bore" } },
            { "CPVC-40 mm", new DsrPipeInfo { Code = "18.7.5", Rate = 702.95, Desc = "Providing and fixing Chlorinated Polyvinyl Chloride (CPVC) pipes... 40 mm nominal bore" } },
            { "CPVC-50 mm", new DsrPipeInfo { Code = "18.7.6", Rate = 950.00, Desc = "Providing and fixing Chlorinated Polyvinyl Chloride (CPVC) pipes... 50 mm nominal bore" } },

            { "GI-15 mm", new DsrPipeInfo { Code = "18.10.1", Rate = 380.00, Desc = "Providing and fixing GI pipes complete with GI fittings 15 mm nominal bore" } },
            { "GI-20 mm", new DsrPipeInfo { Code = "18.10.2", Rate = 437.30, Desc = "Providing and fixing GI pipes complete with GI fittings 20 mm nominal bore" } },
            { "GI-25 mm", new DsrPipeInfo { Code = "18.10.3", Rate = 551.70, Desc = "Providing and fixing GI pipes complete with GI fittings 25 mm nominal bore" } },
            { "GI-32 mm", new DsrPipeInfo { Code = "18.10.4", Rate = 667.00, Desc = "Providing and fixing GI pipes complete with GI fittings 32 mm nominal bore" } },
            { "GI-40 mm", new DsrPipeInfo { Code = "18.10.5", Rate = 811.90, Desc = "Providing and fixing GI pipes complete with GI fittings 40 mm nominal bore" } },
            { "GI-50 mm", new DsrPipeInfo { Code = "18.10.6", Rate = 1048.35, Desc = "Providing and fixing GI pipes complete with GI fittings 50 mm nominal bore" } },
            { "GI-65 mm", new DsrPipeInfo { Code = "A.R.", Rate = 1145.00, Desc = "Providing and fixing GI pipes complete with GI fittings 65 mm nominal bore" } },
            { "GI-80 mm", new DsrPipeInfo { Code = "A.R.", Rate = 1310.00, Desc = "Providing and fixing GI pipes complete with GI fittings 80 mm nominal bore" } },
        };

        /// <summary>
        /// Returns the table entry for a material and diameter pair, or a built-up fallback when
        /// that pair is not listed.
        /// </summary>
        private static DsrPipeInfo GetPipeInfo(string material, string dia) {
            // The key must reproduce the table's format exactly; for example "CPVC" and "20 mm"
            // give "CPVC-20 mm", which resolves to code 18.7.2 at 335.00.
            string key = material + "-" + dia;
            if (PipeDatabase.ContainsKey(key)) return PipeDatabase[key];
            // Any unlisted pair, such as a material absent from the table or a 65 mm CPVC pipe,
            // gets code "NSR" at a flat 450.00 with a description built from the inputs. A new
            // instance is created on each miss, so callers never share it with the table.
            return new DsrPipeInfo { Code = "NSR", Rate = 450.00, Desc = "Providing " + material + " pipes (" + dia + ")" };
        }

        /// <summary>
        /// Builds all 44 rows in a fixed order and returns them. An empty room list still yields
        /// every row: most quantities become zero, but the rain-water rows keep their default pipe
        /// counts.
        /// </summary>
        public static List<DsrEstimateItem> GenerateEstimate(List<RoomFixtureData> activeRooms, PipeSelectionConfig pipes) {
            var items = new List<DsrEstimateItem>();

            // Summing overall fixtures from active rooms
            int totalWC = activeRooms.Sum(r => r.WaterClosetQty);
            // Each total is a plain sum over every active room, so an empty list gives zero and no
            // per-flat or per-floor split survives past this point.
            int totalFaucet = activeRooms.Sum(r => r.HealthFaucetQty);
            int totalKitchenSink = activeRooms.Sum(r => r.KitchenSinkQty);
            int totalShower = activeRooms.Sum(r => r.ShowerQty);
            int totalAngleValves = activeRooms.Sum(r => r.AutoAngleCockQty);
            int totalLongBodyBibs = activeRooms.Sum(r => r.AutoLongBodyQty);
            int totalBibCocks = activeRooms.Sum(r => r.AutoBibCockQty);

            // Powder-room basins are found by a case-insensitive substring match on the room name,
            // so "Powder Room" and "POWDER-1" both count. RoomName must not be null here, because
            // ToLower is called on it.
            int totalPowderRoomBasins = activeRooms.Where(r => r.RoomName.ToLower().Contains("powder")).Sum(r => r.WashBasinQty);
            int totalBasins = activeRooms.Sum(r => r.WashBasinQty);
            // Splits the basin count into two priced sizes. For example, 7 basins with 2 in powder
            // rooms gives 5 of the 630x450 size and 2 of the 550x400 size. The accessory rows that
            // follow use the full total of 7.
            int totalNormalBasins = totalBasins - totalPowderRoomBasins;

            // Count distinct flats for the 1-tank-per-flat logic
            int totalFlats = activeRooms.Select(r => r.FlatNumber).Distinct().Count();

            // -------------------------------------------------------------
            // FIXTURE DSR ITEMS
            // -------------------------------------------------------------
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "1", DsrCode = "17.1.1", Description = "Indian type W.C. pan...", Unit = "Each", Qty = 0, Rate = 6767.40, Remark = "Disabled (Wall Mounted used)" });
            // Rows priced as disabled or heading-only are still added with quantity 0. As a
            // result, the list always has the same rows and serial numbers whatever the input.
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "2", DsrCode = "17.2.1", Description = "Pedestal type water closet...", Unit = "Each", Qty = 0, Rate = 6515.55, Remark = "Disabled (Wall Mounted used)" });
            // The WC total drives this row and the paper holder and jet rows below. It also drives
            // the sanitary bends, tees and cowls later.
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "3", DsrCode = "17.78", Description = "Wall mounting type water closet 780x370x690 mm...", Unit = "Each", Qty = totalWC, Rate = 14999.15, Remark = "Total WCs" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "4", DsrCode = "17.34", Description = "Providing & fixing toilet paper holder", Unit = "Each", Qty = 0, Rate = 0, Remark = "Heading Only" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "5", DsrCode = "17.34.1", Description = "C.P. brass (Toilet Paper Holder)", Unit = "Each", Qty = totalWC, Rate = 803.70, Remark = "1 per WC" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "6", DsrCode = "17.16A", Description = "C.P. / S.S. Jet with flexible tube...", Unit = "Each", Qty = totalWC, Rate = 349.15, Remark = "1 per WC" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "7", DsrCode = "NSR", Description = "Jaquar Make Hand Shower (Health Faucet)...", Unit = "Each", Qty = totalFaucet, Rate = 0.00, Remark = "Total Health Faucets" });
            // Row 8 and row 9 together always add up to totalBasins, which is the quantity used by
            // the four "1 per Basin" rows.
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "8", DsrCode = "17.7.2", Description = "Wash basin... Size 630x450 mm", Unit = "Each", Qty = totalNormalBasins, Rate = 2226.35, Remark = "Basins minus Powder Room" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "9", DsrCode = "17.7A", Description = "Wash basin... Size 550x400 mm", Unit = "Each", Qty = totalPowderRoomBasins, Rate = 3960.55, Remark = "Only in Powder Rooms" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "10", DsrCode = "17.22A", Description = "CP Brass 32mm size Bottle Trap", Unit = "Each", Qty = totalBasins, Rate = 1034.80, Remark = "1 per Basin" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "11", DsrCode = "17.71", Description = "PTMT liquid soap container", Unit = "Each", Qty = totalBasins, Rate = 168.35, Remark = "1 per Basin" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "12", DsrCode = "17.72", Description = "PTMT towel ring", Unit = "Each", Qty = totalBasins, Rate = 231.95, Remark = "1 per Basin" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "13", DsrCode = "17.31", Description = "600x450 mm beveled edge mirror", Unit = "Each", Qty = totalBasins, Rate = 1607.95, Remark = "1 per Basin" });
            // Angle valve count is read directly from the room data rather than derived from
            // fixtures. It is reused for the connection pipe and extension nipple rows.
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "14", DsrCode = "18.53.1", Description = "C.P. brass angle valve 15 mm", Unit = "Each", Qty = totalAngleValves, Rate = 574.30, Remark = "Auto calculated" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "15", DsrCode = "18.21.2.2", Description = "PVC connection pipe : 45 cm", Unit = "Each", Qty = 0, Rate = 0, Remark = "Standard length used instead" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "16", DsrCode = "18.21.2.1", Description = "PVC connection pipe : 15 mm", Unit = "Each", Qty = totalAngleValves, Rate = 97.75, Remark = "Same as Angle Valves" });
            // Each shower accounts for five rows, rows 17 to 21, all with quantity equal to
            // totalShower.
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "17", DsrCode = "18.22.1", Description = "C.P. brass shower rose : 100 mm dia", Unit = "Each", Qty = totalShower, Rate = 193.95, Remark = "1 per Shower" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "18", DsrCode = "18.52.1", Description = "C.P. brass stop cock (concealed)", Unit = "Each", Qty = totalShower, Rate = 670.45, Remark = "1 per Shower" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "19", DsrCode = "(a)", Description = "Single lever telephonic wall mixer", Unit = "Each", Qty = totalShower, Rate = 6940.75, Remark = "1 per Shower" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "20", DsrCode = "17.73.2", Description = "PTMT towel rail 600 mm", Unit = "Each", Qty = totalShower, Rate = 708.95, Remark = "1 per Shower Area" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "21", DsrCode = "18.65", Description = "PTMT soap Dish Holder", Unit = "Each", Qty = totalShower, Rate = 111.45, Remark = "1 per Shower Area" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "22", DsrCode = "17.10.1.3", Description = "Stainless Steel kitchen sink 510x1040 mm", Unit = "Each", Qty = totalKitchenSink, Rate = 7159.00, Remark = "Total Kitchen Sinks" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "23", DsrCode = "17.28.2", Description = "PVC waste pipe for sink", Unit = "Each", Qty = totalKitchenSink, Rate = 119.55, Remark = "1 per Kitchen Sink" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "24", DsrCode = "18.49.1", Description = "C.P. brass bib cock 15mm", Unit = "Each", Qty = totalBibCocks, Rate = 506.80, Remark = "Total Bib Cocks" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "25", DsrCode = "18.51.1", Description = "C.P. brass long body bib cock 15mm", Unit = "Each", Qty = totalLongBodyBibs, Rate = 798.95, Remark = "Kitchen & Shower taps" });
            items.Add(new DsrEstimateItem { CategoryGroup = "1. Fixtures", SrNo = "26", DsrCode = "17.80", Description = "C.P. Brass extension nipple", Unit = "Each", Qty = totalAngleValves, Rate = 74.80, Remark = "Same as Angle Valves" });

            // -------------------------------------------------------------
            // WATER SUPPLY PIPES
            // -------------------------------------------------------------
            double totalTankToLintelDrop = 0.0;
            // Three running lengths accumulate over every active room. They become the
            // distribution, branch and main water-supply pipe quantities respectively.
            double totalTankToRoomDrop = 0.0;
            double totalTransversePipe = 0.0;

            foreach (var r in activeRooms) {
                // The main length per room is the absolute gap between tank and lintel elevation,
                // so the order of the two values does not matter. For example, tank 12.0 and
                // lintel 2.1 give 9.9.
                double drop = Math.Abs(r.TankElevation - r.LintelElevation);
                // A room whose tank and lintel elevations are equal contributes a fixed 3.0
                // instead of zero.
                totalTankToLintelDrop += (drop > 0) ? drop : 3.0;
                // Every room adds a flat 2.5 of branch pipe regardless of its size or fixtures.
                // Ten rooms therefore give 25.0.
                totalTankToRoomDrop += 2.5;

                // The perimeter share depends on the exact zone string: "Wet Room" takes 40% and
                // any other value takes 20%. For example, a perimeter of 12 gives 4.8 in a wet
                // room and 2.4 otherwise.
                double localizedDist = (r.ZoneType == "Wet Room") ? r.RoomPerimeter * 0.4 : r.RoomPerimeter * 0.2;
                double fixturesDropsInRoom = 0.0;
                // A fixed allowance per fixture is added to the room's distribution length. For
                // example, 2 basins and 1 health faucet add 2 × 1.5 + 1.72 = 4.72, so a wet room
                // with perimeter 12 contributes 9.52 in total.
                fixturesDropsInRoom += r.WashBasinQty * 1.5;
                fixturesDropsInRoom += r.HealthFaucetQty * 1.7200000000000002;
                fixturesDropsInRoom += r.ShowerQty * 0.10000000000000009;
                fixturesDropsInRoom += r.KitchenSinkQty * 1.2000000000000002;

                totalTransversePipe += localizedDist + fixturesDropsInRoom;
            }

            // Each water-supply pipe takes its code, rate and description from the selected
            // material and diameter. An unlisted choice therefore bills at the 450.00 fallback.
            var wsDist = GetPipeInfo(pipes.WS_DistMat, pipes.WS_DistDia);
            var wsBranch = GetPipeInfo(pipes.WS_BranchMat, pipes.WS_BranchDia);
            var wsMain = GetPipeInfo(pipes.WS_MainMat, pipes.WS_MainDia);

            // One tank per distinct flat number among the active rooms, so several rooms sharing a
            // flat number count once.
            items.Add(new DsrEstimateItem { CategoryGroup = "2. Water Supply", SrNo = "27", DsrCode = "18.48", Description = "Polyethylene water storage tank", Unit = "Each", Qty = totalFlats, Rate = 11000, Remark = "1 Tank per Active Flat" });
            items.Add(new DsrEstimateItem { CategoryGroup = "2. Water Supply", SrNo = "28", DsrCode = wsDist.Code, Description = wsDist.Desc, Unit = "Metre", Qty = totalTransversePipe, Rate = wsDist.Rate, Remark = "Logical perimeter & fixture drops" });
            // The branch length and the main length are each billed under their own material and
            // diameter selection. They may therefore carry different codes even though both are
            // water supply.
            items.Add(new DsrEstimateItem { CategoryGroup = "2. Water Supply", SrNo = "29", DsrCode = wsBranch.Code, Description = wsBranch.Desc, Unit = "Metre", Qty = totalTankToRoomDrop, Rate = wsBranch.Rate, Remark = "Duct to Room Branch (2.5m/room)" });
            items.Add(new DsrEstimateItem { CategoryGroup = "2. Water Supply", SrNo = "30", DsrCode = wsMain.Code, Description = wsMain.Desc, Unit = "Metre", Qty = totalTankToLintelDrop, Rate = wsMain.Rate, Remark = "Tank Elev to Room Lintel" });

            // -------------------------------------------------------------
            // SANITARY PIPES (WC Level to Plinth Level)
            // -------------------------------------------------------------
            double sanMainDropTotal = 0.0;
            double sanBranchDropTotal = 0.0;

            // The lowest floor elevation is taken as Plinth Level; every room with WCs
            // drops vertically down to that datum.
            if (activeRooms.Count > 0) {
                // Only rooms with at least one WC contribute sanitary pipe. Rooms without a WC add
                // nothing here, even though they still set the plinth level on the next line.
                var rooms_with_wc = activeRooms.Where(r => r.WaterClosetQty > 0).ToList();
                // The plinth datum is the lowest floor elevation among all active rooms, not only
                // the WC rooms. The enclosing Count check is needed because Min throws on an empty
                // sequence.
                double plinthLevel = activeRooms.Min(r => r.FloorElevation);

                foreach (var r in rooms_with_wc) {
                    double roomDrop = Math.Abs(r.FloorElevation - plinthLevel);
                    // The vertical drop is at least 1.0 and is multiplied by the room's WC count.
                    // For example, a room at 6.0 above a plinth of 0.0 with 2 WCs adds 12.0, and a
                    // ground-floor room with 1 WC adds 1.0.
                    sanMainDropTotal += (roomDrop < 1.0 ? 1.0 : roomDrop) * r.WaterClosetQty;

                    // Sanitary General Horizontal Branch (WC to Ground Manhole)
                    // 2m per WC plus 2m per room
                    sanBranchDropTotal += (2.0 * r.WaterClosetQty) + 2.0;
                }
            }

            // The remark reports the WC total as the stack count, matching the per-WC
            // multiplication above. The rate stays fixed at 950.00 whatever material is selected.
            items.Add(new DsrEstimateItem { CategoryGroup = "3. Sanitary", SrNo = "31", DsrCode = "17.35.1", Description = "Sanitary Main Vertical Soil Pipe " + pipes.San_MainMat + " (" + pipes.San_MainDia + ")", Unit = "Metre", Qty = sanMainDropTotal, Rate = 950.00, Remark = string.Format("{0} Stacks: WC Level to Plinth Level", totalWC) });
            items.Add(new DsrEstimateItem { CategoryGroup = "3. Sanitary", SrNo = "32", DsrCode = "17.35.2", Description = "Sanitary Horizontal Branch " + pipes.San_BranchMat + " (" + pipes.San_BranchDia + ")", Unit = "Metre", Qty = sanBranchDropTotal, Rate = 720.00, Remark = "WC to Shaft + Ground Manhole share" });
            // Bends, tees and vent cowls are counted from totalWC: two bends, one tee and one cowl
            // per WC.
            items.Add(new DsrEstimateItem { CategoryGroup = "3. Sanitary", SrNo = "33", DsrCode = "17.43.1.2", Description = "Providing and fixing " + pipes.San_MainMat + " plain bend/door bend", Unit = "Each", Qty = totalWC * 2, Rate = 350.00, Remark = "2 Bends per WC" });
            items.Add(new DsrEstimateItem { CategoryGroup = "3. Sanitary", SrNo = "34", DsrCode = "17.44.1.2", Description = "Providing and fixing " + pipes.San_MainMat + " door tee/single tee", Unit = "Each", Qty = totalWC, Rate = 420.00, Remark = "1 Tee per WC" });
            items.Add(new DsrEstimateItem { CategoryGroup = "3. Sanitary", SrNo = "35", DsrCode = "NSR", Description = "PVC Vent Cowl / Terminal Guard for top of Soil Pipe", Unit = "Each", Qty = totalWC, Rate = 150.00, Remark = "Top of each WC Stack" });

            // -------------------------------------------------------------
            // WASTE WATER PIPES (Floor to Plinth Level)
            // -------------------------------------------------------------
            double wwMainDropTotal = 0.0;
            double wwBranchDropTotal = 0.0;
            int totalWetRooms = 0;
            int totalSemiWetRooms = 0;

            if (activeRooms.Count > 0) {
                // Zone matching is exact and case-sensitive. Rooms whose ZoneType is neither "Wet
                // Room" nor "Semi-Wet / Open" contribute no waste pipe and no floor trap.
                var wetRooms = activeRooms.Where(r => r.ZoneType == "Wet Room").ToList();
                var semiWetRooms = activeRooms.Where(r => r.ZoneType == "Semi-Wet / Open").ToList();

                totalWetRooms = wetRooms.Count;
                totalSemiWetRooms = semiWetRooms.Count;

                // Uses the same datum rule as the sanitary section: the lowest floor elevation
                // among all active rooms.
                double plinthLevelWW = activeRooms.Min(r => r.FloorElevation);

                // Wet Rooms (Bathrooms & Toilets): straight vertical waste pipes from floor level down to Plinth Level
                foreach (var r in wetRooms) {
                    double roomDrop = Math.Abs(r.FloorElevation - plinthLevelWW);
                    // Each wet room adds one stack of at least 1.0, independent of how many
                    // fixtures it has. It also adds a flat 2.5 of horizontal branch.
                    wwMainDropTotal += (roomDrop < 1.0 ? 1.0 : roomDrop);

                    // Horizontal branch per Wet Room
                    wwBranchDropTotal += 2.5;
                }

                // Semi-Wet / Open Rooms (Kitchens & Balconies) drain horizontally towards the nearest Wet Room on the same floor
                foreach (var r in semiWetRooms) {
                    // A semi-wet room is routed to the nearest wet room, if any wet room exists at
                    // all.
                    if (wetRooms.Count > 0) {
                        double minDist = double.MaxValue;
                        foreach (var wetR in wetRooms) {
                            double floorDiff = Math.Abs(r.FloorElevation - wetR.FloorElevation);
                            // Only wet rooms whose floor elevation is within 0.1 of this room's
                            // are counted as being on the same floor.
                            if (floorDiff < 0.1) {
                                // Straight-line distance between room centres. For example,
                                // centres at (0,0) and (3,4) give 5.0.
                                double dist = Math.Sqrt(Math.Pow(r.RoomCenterX - wetR.RoomCenterX, 2) + Math.Pow(r.RoomCenterY - wetR.RoomCenterY, 2));
                                if (dist < minDist) minDist = dist;
                            }
                        }
                        // When wet rooms exist but none is on the same floor, the distance falls
                        // back to 3.0 and is still scaled below, giving 3.6.
                        if (minDist == double.MaxValue) minDist = 3.0;
                        // Adds 20% to the straight-line distance, so a 5.0 separation bills 6.0 of
                        // branch pipe.
                        wwBranchDropTotal += minDist * 1.20;
                    } else {
                        // With no wet rooms at all, each semi-wet room adds a flat 3.0, and this
                        // value is not scaled by 1.20.
                        wwBranchDropTotal += 3.0;
                    }
                }
            }

            // One floor trap per matched wet or semi-wet room. The bends, tees and cowls after row
            // 38 count wet rooms only.
            items.Add(new DsrEstimateItem { CategoryGroup = "4. Waste Water", SrNo = "36", DsrCode = "17.60", Description = "Providing and fixing Floor Trap (Jali Trap) with C.P. grating", Unit = "Each", Qty = totalWetRooms + totalSemiWetRooms, Rate = 650.00, Remark = "1 per Wet & Semi-Wet Room" });
            items.Add(new DsrEstimateItem { CategoryGroup = "4. Waste Water", SrNo = "37", DsrCode = "17.35.1", Description = "Waste Water Vertical Pipe " + pipes.WW_MainMat + " (" + pipes.WW_MainDia + ")", Unit = "Metre", Qty = wwMainDropTotal, Rate = 950.00, Remark = "Wet Room to Plinth Drop" });
            items.Add(new DsrEstimateItem { CategoryGroup = "4. Waste Water", SrNo = "38", DsrCode = "17.35.2", Description = "Waste Water Horizontal Branch " + pipes.WW_BranchMat + " (" + pipes.WW_BranchDia + ")", Unit = "Metre", Qty = wwBranchDropTotal, Rate = 720.00, Remark = "Floor Trap to Shaft / Kitchen to Bath" });
            items.Add(new DsrEstimateItem { CategoryGroup = "4. Waste Water", SrNo = "39", DsrCode = "17.43.1.2", Description = "Providing and fixing " + pipes.WW_MainMat + " plain bend/door bend", Unit = "Each", Qty = totalWetRooms * 2, Rate = 350.00, Remark = "2 Bends per Waste Stack" });
            items.Add(new DsrEstimateItem { CategoryGroup = "4. Waste Water", SrNo = "40", DsrCode = "17.44.1.2", Description = "Providing and fixing " + pipes.WW_MainMat + " door tee/single tee", Unit = "Each", Qty = totalWetRooms, Rate = 420.00, Remark = "1 Tee per Waste Stack" });
            items.Add(new DsrEstimateItem { CategoryGroup = "4. Waste Water", SrNo = "41", DsrCode = "NSR", Description = "PVC Vent Cowl / Terminal Guard for top of Waste Pipe", Unit = "Each", Qty = totalWetRooms, Rate = 150.00, Remark = "Top of each Waste Stack" });

            // -------------------------------------------------------------
            // RAIN WATER PIPES (Top of Mumty / Top Slab level down to Plinth Level)
            // -------------------------------------------------------------
            double rwMainDropTotal = 0.0;
            double rwBranchDropTotal = 0.0;
            // These defaults survive only when the room list is empty. In that case both lengths
            // stay 0, but the outlet row still bills (6 + 1) × 2 = 14.
            int numRainPipes = 1;
            int numBranchSubPipes = 6;

            if (activeRooms.Count > 0) {
                // Rooms are grouped by the pair of level name and floor elevation, then ordered
                // highest first. Two levels at the same elevation but with different names
                // therefore form separate groups.
                var uniqueFloorGroups = activeRooms.GroupBy(r => new { r.LevelName, r.FloorElevation }).OrderByDescending(g => g.Key.FloorElevation).ToList();

                if (uniqueFloorGroups.Count > 0) {
                    // The lowest group's elevation serves as the plinth level for the rain-water
                    // drops.
                    double plinthLevelRW = uniqueFloorGroups.Last().Key.FloorElevation;
                    var topFloorGroup = uniqueFloorGroups.First();

                    // The number of rain pipes comes from the top group's total room area. Any
                    // area at or below zero is replaced by 41.0, which yields a single pipe.
                    double totalAreaTop = topFloorGroup.Sum(r => r.RoomArea);
                    if (totalAreaTop <= 0) totalAreaTop = 41.0;
                    // One pipe per started 100 of area. For example, 250 gives Ceiling(2.5) = 3
                    // and 100 gives exactly 1.
                    numRainPipes = (int)Math.Ceiling(totalAreaTop / 100.0);
                    if (numRainPipes < 1) numRainPipes = 1;

                    // With only one floor group, this default area of 541.0 sets the sub-pipe
                    // count to 6, and branchGroundLevel stays at the top elevation.
                    double totalAreaSecond = 541.0;
                    double topLevelEle = topFloorGroup.Key.FloorElevation;
                    double branchGroundLevel = topLevelEle;

                    // With two or more groups, the second-highest group supplies both the sub-pipe
                    // area and the level that splits branch pipe from main pipe.
                    if (uniqueFloorGroups.Count > 1) {
                        var secondFloorGroup = uniqueFloorGroups[1];
                        totalAreaSecond = secondFloorGroup.Sum(r => r.RoomArea);
                        if (totalAreaSecond <= 0) totalAreaSecond = 541.0;
                        branchGroundLevel = secondFloorGroup.Key.FloorElevation;
                    }

                    // Same one-per-started-100 rule as the rain pipes. For example, 180 gives 2
                    // sub-pipes.
                    numBranchSubPipes = (int)Math.Ceiling(totalAreaSecond / 100.0);
                    if (numBranchSubPipes < 1) numBranchSubPipes = 1;

                    // Branch drops from Mumty level to Top Slab level
                    double branchLengthM = Math.Abs(topLevelEle - branchGroundLevel);
                    // A single-floor model gives a gap of zero here, so the branch length becomes
                    // 2.5.
                    if (branchLengthM < 1.0) branchLengthM = 2.5; // Mumty / Overhead level top slab to roof slab level
                    // Branch length is counted once per rain pipe. For example, floors at 6.0, 3.0
                    // and 0.0 with 2 rain pipes give 2 × 3.0 = 6.0.
                    rwBranchDropTotal = numRainPipes * branchLengthM;

                    // Vertical Main drops from Slab Level down to Plinth Level
                    double mumtyHeightM = Math.Abs(branchGroundLevel - plinthLevelRW);
                    // The main drop runs from the second level down to the plinth, with a minimum
                    // of 3.0. With a single floor that gap is zero, so 3.0 is used.
                    if (mumtyHeightM < 1.0) mumtyHeightM = 3.0; // Roof to ground level
                    // Main length is counted once per sub-pipe. Continuing the example, 2
                    // sub-pipes × |3.0 − 0.0| gives 6.0.
                    rwMainDropTotal = numBranchSubPipes * mumtyHeightM;
                }
            }

            // The remark reports the sub-pipe count because that count, not the rain-pipe count,
            // multiplies the main length.
            items.Add(new DsrEstimateItem { CategoryGroup = "5. Rain Water", SrNo = "42", DsrCode = "17.36.1", Description = "Rain Water Main Vertical Pipe " + pipes.RW_MainMat + " (" + pipes.RW_MainDia + ")", Unit = "Metre", Qty = rwMainDropTotal, Rate = 1050.00, Remark = string.Format("{0} Pipes (Top Slab to Plinth)", numBranchSubPipes) });
            items.Add(new DsrEstimateItem { CategoryGroup = "5. Rain Water", SrNo = "43", DsrCode = "17.36.2", Description = "Rain Water Branch Pipe " + pipes.RW_BranchMat + " (" + pipes.RW_BranchDia + ")", Unit = "Metre", Qty = rwBranchDropTotal, Rate = 850.00, Remark = string.Format("{0} Pipe (Mumty to Top Slab)", numRainPipes) });
            // Two outlets or heads per pipe of either kind. With 2 rain pipes and 2 sub-pipes this
            // gives (2 + 2) × 2 = 8.
            items.Add(new DsrEstimateItem { CategoryGroup = "5. Rain Water", SrNo = "44", DsrCode = "NSR", Description = "Rain water outlet cowls / heads", Unit = "Each", Qty = (numBranchSubPipes + numRainPipes) * 2, Rate = 450.00, Remark = "For Mumty & Roof Slabs" });

            // The returned list holds 26 fixture rows, 4 water-supply rows, 5 sanitary rows, 6
            // waste-water rows and 3 rain-water rows, in that order.
            return items;
        }
    }
}

/*
 * Builds a fixed schedule of electrical work items with unit rates, then fills in building-wide
 * quantities from per-room data. GenerateEstimate takes a fresh copy of the schedule from
 * GetMasterDsrRates and zeroes every quantity. It then sums counts over active rooms, derives wire
 * lengths from fixed per-point allowances, sizes one distribution board per flat, and adds a fixed
 * earthing set. Each result is written back through AssignQty, which finds an item by its exact
 * code. Finally the items are reordered so filled items come first, and each is given a running
 * serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RevitEstimate;

namespace RevitEstimate.ElectricalModule
{
    /// <summary>
    /// Holds no state; both public methods are static, so each call to GenerateEstimate works on
    /// its own newly built list and calls cannot affect each other.
    /// </summary>
    public class ElectricalDsrCalculator
    {
        /// <summary>
        /// Returns the master list of DSR items with their rates.
        /// </summary>
        public static List<ElectricalDsrItem> GetMasterDsrRates()
        {
            // A new list and new item objects are created on every call, so callers can change
            // quantities freely without altering later results. Every code in this list appears
            // once, which lets AssignQty match on code alone. Items whose Rate is 0 are still
            // listed; they only get a quantity if some step below assigns one.
            return new List<ElectricalDsrItem>
            {
                // 1. Internal Wiring
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.10.3", Description = "Wiring for light/fan/exhaust/call bell point with 1.5 sq.mm FRLS/HFFR PVC insulated copper conductor... Group - C", Unit = "Point", Rate = 1704.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.11", Description = "Wiring for twin control light point with 1.5 sq.mm FRLS/HFFR PVC insulated copper conductor...", Unit = "Point", Rate = 1803.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.55.3", Description = "Wiring for group controlled (looped) light/fan point (without independent switch etc.) with 1.5 sq. mm FRLS...", Unit = "Point", Rate = 858.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.14.1", Description = "Wiring for circuit/ submain... 2 X 1.5 sq. mm + 1 X 1.5 sq. mm earth wire", Unit = "Metre", Rate = 267.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.14.2", Description = "Wiring for circuit/ submain... 2 X 2.5 sq. mm + 1 X 2.5 sq. mm earth wire", Unit = "Metre", Rate = 311.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.14.3", Description = "Wiring for circuit/ submain... 2 X 4 sq. mm + 1 X 4 sq. mm earth wire", Unit = "Metre", Rate = 373.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.14.4", Description = "Wiring for circuit/ submain... 2 X 6 sq. mm + 1 X 4 sq. mm earth wire", Unit = "Metre", Rate = 482.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.14.9", Description = "Wiring for circuit/ submain... 4 x 6 sq.mm + 2 x 6 sq.mm. earth wire", Unit = "Metre", Rate = 813.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.14.6", Description = "Wiring for circuit/ submain... 2 x 16 sq.mm + 1 x 6 sq.mm. earth wire", Unit = "Metre", Rate = 772.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.14.10", Description = "Wiring for circuit/ submain... 4 x 10 sq.mm + 2 x 6 sq.mm. earth wire", Unit = "Metre", Rate = 1078.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.14.11", Description = "Wiring for circuit/ submain... 4 x 16 sq.mm + 2 x 6 sq.mm. earth wire", Unit = "Metre", Rate = 1454.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.31", Description = "Supplying and fixing suitable size GI box with modular plate... 3 pin 5/6 A modular socket outlet and 5/6 amps modular switch", Unit = "Each", Rate = 545.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.32", Description = "Supplying and fixing suitable size GI box with modular plate... 6 pin 5/6 & 15/16 amps modular socket outlet and 15/16 amps modular switch", Unit = "Each", Rate = 659.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.56", Description = "Supplying and fixing suitable size GI box... 2 nos. 3 pin 5/6 A modular socket outlet and 2 nos. 5/6 A modular switch", Unit = "Each", Rate = 676.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.57", Description = "Supplying & fixing suitable size GI box wih modular plate... 25 A modular socket outlet and 25 A modular SP MCB", Unit = "Each", Rate = 807.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.25", Description = "Supplying and fixing two module stepped type electronic fan regulator on the existing modular plate switch box", Unit = "Each", Rate = 402.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.26", Description = "Supplying and fixing modular blanking plate on the existing modular plate & switch box", Unit = "Each", Rate = 47.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.24.1", Description = "Supplying and fixing following modular switch/ socket... 5/6 A switch", Unit = "Each", Rate = 103.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.24.4", Description = "Supplying and fixing following modular switch/ socket... 3 pin 5/6 A socket outlet", Unit = "Each", Rate = 148.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.33", Description = "Supplying and fixing 3 pin, 5 A ceiling rose on the existing junction box/ wooden block", Unit = "Each", Rate = 104.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.35", Description = "Installation ,Testing, Commissioning of wall bracket /ceiling fittings of all sizes and shapes", Unit = "Each", Rate = 151.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "DSR Civil 10.18", Description = "Providing and fixing circular/ Hexagonal cast iron or M.S. sheet box for ceiling fan clamp...", Unit = "Each", Rate = 220.65 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.47", Description = "Supplying and fixing extra down rod of 10 cm length G.I. pipe, 15 mm dia, heavy gauge", Unit = "Each", Rate = 46.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.50.1", Description = "Supplying of exhaust fan complete with gravity louver... Upto 450 mm sweep", Unit = "Each", Rate = 556.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.50.2", Description = "Supplying of exhaust fan complete with gravity louver... 510 mm sweep", Unit = "Each", Rate = 643.00 },
                new ElectricalDsrItem { CategoryGroup = "Internal Wiring", DsrCode = "1.51", Description = "Extra for fixing the Louvers/ shutters complete with frame for exhaust fans of all sizes.", Unit = "Each", Rate = 260.00 },

                // 2. Fans & Light Fixtures
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "8.8.4", Description = "LED Panel light 2x2 ft. 36 watt (System lumen efficacy>135 lm/Watt)", Unit = "Each", Rate = 3997.00 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "8.8.3", Description = "LED Panel light 2x2 ft. 22 watt (System lumen efficacy >135 lm/Watt)", Unit = "Each", Rate = 3581.00 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "NDSR L1", Description = "Supply of LED 4ft 40W LED Tube light with a nominal system lumen output of 4000 lumens", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "NDSR L2", Description = "Supply of LED 4ft Batten recess/suspended linear connected", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "8.11.1", Description = "LED Batten light 18- 22 Watt (System lumen efficacy >135 lm/Watt)", Unit = "Each", Rate = 787.00 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "NDSR L3", Description = "Supply of LED 4ft Batten recess linear connected with a nominal system lumen output of 2000 lumens", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "8.3.2", Description = "LED Down lighter (SMD Type) 8-10 watt", Unit = "Each", Rate = 657.00 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "8.3.3", Description = "LED Down lighter (SMD Type) 12-15 watt", Unit = "Each", Rate = 756.00 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "NDSR L4", Description = "Supply of Surface mounting square 18Watt to 20 Watt", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "NDSR L5", Description = "Supply of Recess mounting round 20Watt to 24 Watt", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "NDSR L6", Description = "Supply & fixing of water tight oblong 10 watt LED Bulkhead luminaire", Unit = "Each", Rate = 2440.08 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "NDSR L7", Description = "Supplying of LED mirror light luminaire with 10W watt", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "NDSR L8", Description = "Supply of LED Flood light 70 Watt", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "NDSR L11", Description = "Supply and fixing of round 13 Watt, LED Spot Light", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "1.34", Description = "Supplying and fixing brass batten/ angle holder including connection", Unit = "Each", Rate = 131.00 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "9.2.3", Description = "Brush Less Direct Current (BLDC) Fan with Remote Supply, Installation", Unit = "Each", Rate = 2695.00 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "NDSR F1", Description = "Supplying, erection, connecting, testing and commissioning of 400 mm Wall Fan", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "NDSR F2", Description = "Supplying of following size exhaust fan... 300mm EXHAUST FAN", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Fans & Light Fixtures", DsrCode = "NDSR CO", Description = "Supply of Single Phase Automatic Changeover with Current Limiter 30A/15A", Unit = "Each", Rate = 0 },

                // 3. Distribution Board & Switchgear
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "NDSR DB1", Description = "Providing and fixing... 63 A,25KA,FP MCCB", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.2.13", Description = "Providing and fixing... 100 A,30KA,FPMCCB", Unit = "Each", Rate = 8127.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.2.14", Description = "Providing and fixing... 125 A,36KA,FPMCCB", Unit = "Each", Rate = 8644.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.2.15", Description = "Providing and fixing... 200 A, 36KA,FPMCCB", Unit = "Each", Rate = 15206.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.3.1", Description = "Supplying and fixing... 6 Way Double Door DB", Unit = "Nos.", Rate = 2390.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.3.2", Description = "Supplying and fixing... 8 way, Double door DB", Unit = "Nos.", Rate = 2573.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.3.3", Description = "Supplying and fixing... 12 way, Double Door DB", Unit = "Nos.", Rate = 2315.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.3.4", Description = "Supplying and fixing... 16 way, Double Door DB", Unit = "Nos.", Rate = 3141.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.4.1", Description = "Supplying and fixing... 4 Way Double door (Horizontal TPN)", Unit = "Nos.", Rate = 4377.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.4.2", Description = "Supplying and fixing... 6 way Double door (Horizontal TPN)", Unit = "Nos.", Rate = 5299.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.5.1", Description = "Supplying and fixing... 4 way (4 + 12), Double door (Vertical TPN)", Unit = "Nos.", Rate = 7951.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.5.2", Description = "Supplying and fixing... 8 way (4 + 24), Double door (Vertical TPN)", Unit = "Nos.", Rate = 10165.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "NDSR DB6", Description = "Supplying and fixing... 63 amps SP MCB in existing MCB DB", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "NDSR DB9", Description = "Supplying and fixing... 40 amps TP MCB", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "NDSR DB10", Description = "Supplying and fixing... 63 amps TP MCB", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "NDSR DB11", Description = "Supplying and fixing... 40 amps 4P MCB", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "NDSR DB12", Description = "Supplying and fixing... 63 amps 4P MCB", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.12.1", Description = "Supplying and fixing double pole isolator... 40 amps", Unit = "Each", Rate = 435.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.12.2", Description = "Supplying and fixing double pole isolator... 63 amps", Unit = "Each", Rate = 527.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.14.1", Description = "Supplying and fixing double pole RCCB (30mA)... 25 amps", Unit = "Nos", Rate = 2028.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.10.1", Description = "Supplying and fixing 5 amps to 32 amps 'C' curve MCB... Single pole", Unit = "Nos.", Rate = 285.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.10.3", Description = "Supplying and fixing 5 amps to 32 amps 'C' curve MCB... Double pole", Unit = "Nos.", Rate = 696.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.10.4", Description = "Supplying and fixing 5 amps to 32 amps 'C' curve MCB... Triple pole", Unit = "Nos.", Rate = 1007.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.11", Description = "Supplying and fixing single pole blanking plate in the existing MCB DB", Unit = "Each", Rate = 14.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "NDSR M1", Description = "Supplying and fixing 1P LCD Energy Meter 5-30A with BOX", Unit = "Each", Rate = 0 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "2.18", Description = "Supplying and fixing 20 A, 240 V, SPN Industrial type socket outlet with MCB and enclosure", Unit = "Each", Rate = 1621.00 },
                new ElectricalDsrItem { CategoryGroup = "Distribution Board", DsrCode = "14.15.2", Description = "Supplying and laying DWC HDPE pipe... 90 mm dia (OD-90 mm & ID-76 mm nominal)", Unit = "Metre", Rate = 170.00 },

                // 4. Earthing & Bonding
                new ElectricalDsrItem { CategoryGroup = "Earthing", DsrCode = "2.21", Description = "Providing and fixing M.V. danger notice plate of 200 mm X 150 mm, made of mild steel", Unit = "Each", Rate = 315.00 },
                new ElectricalDsrItem { CategoryGroup = "Earthing", DsrCode = "5.2", Description = "Earthing with G.I. earth pipe 4.5 metre long, 40 mm dia including accessories", Unit = "Nos.", Rate = 6855.00 },
                new ElectricalDsrItem { CategoryGroup = "Earthing", DsrCode = "5.4", Description = "Earthing with G.I. earth plate 600 mm x 600 mm x 6 mm thick including accessories", Unit = "Set", Rate = 8351.00 },
                new ElectricalDsrItem { CategoryGroup = "Earthing", DsrCode = "5.6", Description = "Earthing with copper earth plate 600 mm X 600 mm X 3 mm thick including accessories", Unit = "Set", Rate = 13838.00 },
                new ElectricalDsrItem { CategoryGroup = "Earthing", DsrCode = "5.8", Description = "Supplying and laying 25 mm X 5 mm copper strip at 0.50 metre below ground as strip earth electrode", Unit = "Meter", Rate = 972.00 },
                new ElectricalDsrItem { CategoryGroup = "Earthing", DsrCode = "5.9", Description = "Supplying and laying 25 mm X 5 mm G.I strip at 0.50 metre below ground as strip earth electrode", Unit = "Meter", Rate = 160.00 },
                new ElectricalDsrItem { CategoryGroup = "Earthing", DsrCode = "5.12", Description = "Providing and laying earth connection from earth electrode with 6 SWG dia G.I. Wire in 15 mm dia G.I. pipe", Unit = "Metre", Rate = 313.00 },
                new ElectricalDsrItem { CategoryGroup = "Earthing", DsrCode = "5.14", Description = "Providing and fixing 25 mm X 5 mm copper strip on surface or in recess for connections", Unit = "Meter", Rate = 1162.00 },
                new ElectricalDsrItem { CategoryGroup = "Earthing", DsrCode = "5.15", Description = "Providing and fixing 25 mm x 5 mm G.I. strip on surface or in recess for connections", Unit = "Meter", Rate = 244.00 }
            };
        }

        /// <summary>
        /// Translates room electrical data into categorized building-level DSR quantities.
        /// </summary>
        public static List<ElectricalDsrItem> GenerateEstimate(List<RoomElectricalData> rooms, double floorToFloorHeightMeters)
        {
            // The estimate is the full master schedule, not only the priced items, so the output
            // always contains every item, including those that end with zero quantity.
            var estimate = GetMasterDsrRates();

            // Reset quantities to zero
            foreach (var item in estimate)
            {
                // Every item starts at zero, whatever ElectricalDsrItem sets by default. Items
                // that no AssignQty call below touches therefore stay at 0, and the sort moves
                // them after the filled ones.
                item.Qty = 0.0;
            }

            // 1. Grouping & Branch Circuit Counters
            int totalLightPoints = 0;
            // These totals are summed across every active room of every flat, so the wiring and
            // fixture quantities cover the whole building rather than a single flat.
            int totalFans = 0;
            int totalWallFans = 0;
            int total5PinSockets = 0;
            int totalKitchen16A = 0;
            int totalHeavy16A = 0;

            // Lengths are in metres. Each one is built from a fixed run length per point or
            // socket, as set in the loop below, and does not use any room dimension.
            double totalWireLighting = 0.0; // 1.5 sqmm
            double totalWireSocket = 0.0;   // 2.5 sqmm
            double totalWireHeavy = 0.0;    // 4.0 sqmm

            // Only rooms that are active and whose flat is enabled are counted. The same filtered
            // list also drives the flat grouping below, so a flat whose rooms are all filtered out
            // gets no board and no MCBs. A null rooms list makes Where throw
            // ArgumentNullException.
            var activeRooms = rooms.Where(r => r.IsRoomActive && r.IsFlatEnabled).ToList();
            foreach (var r in activeRooms)
            {
                // The per-room counts are added as given, with no check. A room with every count
                // at zero adds nothing, but it still counts toward its flat's room total below.
                totalLightPoints += r.LightPointQty;
                totalFans += r.CeilingFanQty;
                totalWallFans += r.WallFanQty;
                total5PinSockets += r.General5PinSocketQty;
                totalKitchen16A += r.KitchenCounterSocketQty;
                totalHeavy16A += r.HeavyPowerSocketQty;

                // Wire calculations
                totalWireLighting += r.LightPointQty * 2.5;
                // Socket circuits allow 6 m per general socket and 8 m per kitchen counter socket,
                // while lighting uses 2.5 m per light point only, with fans excluded. For example,
                // 10 light points give 25 m, and 4 general plus 2 kitchen sockets give 4*6 + 2*8 =
                // 40 m.
                totalWireSocket += r.General5PinSocketQty * 6.0 + r.KitchenCounterSocketQty * 8.0;
                // Heavy power sockets allow 12 m each, so 3 such sockets add 36 m of the 4 sq.mm
                // circuit wiring.
                totalWireHeavy += r.HeavyPowerSocketQty * 12.0;
            }

            // 2. Apartment Organization
            var groupedByFlat = activeRooms.GroupBy(r => r.FlatNumber);
            // Rooms are grouped by FlatNumber, and each distinct number counts as one flat.
            // totalFlatRooms ends up equal to the number of active rooms, since every active room
            // falls in exactly one group.
            int totalFlatRooms = 0;
            int totalFlats = 0;
            int count6Way = 0;
            int count8Way = 0;
            int count12Way = 0;
            int count16Way = 0;

            foreach (var group in groupedByFlat)
            {
                // Count() on the grouping gives the number of active rooms that share this flat
                // number.
                int roomCount = group.Count();
                totalFlatRooms += roomCount;
                totalFlats++;
                // The way count needed is one per room plus three more. For example, 3 rooms give
                // 6, 5 rooms give 8, and 10 rooms give 13.
                int modules = roomCount + 2 + 1;
                // The first board size at or above the need is chosen: 6 ways gives a 6-way board,
                // 7 or 8 an 8-way, 9 to 12 a 12-way, and anything larger a 16-way. A flat with 14
                // or more rooms still gets one 16-way board, since there is no larger size here.
                if (modules <= 6) count6Way++;
                else if (modules <= 8) count8Way++;
                else if (modules <= 12) count12Way++;
                else count16Way++;
            }

            // 3. Store items to estimate
            // 1. Internal Wiring
            AssignQty("1.10.3", totalLightPoints + totalFans + totalWallFans, ref estimate); // 1.5 sq.mm
            // The point wiring item counts light points, ceiling fans and wall fans as one point
            // each. The lighting circuit metres used here come from light points alone. AssignQty
            // replaces the quantity rather than adding to it, so each code should be assigned only
            // once.
            AssignQty("1.14.1", totalWireLighting, ref estimate); // 2x1.5
            AssignQty("1.14.2", totalWireSocket, ref estimate);   // 2x2.5
            AssignQty("1.14.3", totalWireHeavy, ref estimate);   // 2x4.0

            // 2. Fixtures & Switch Boxes
            AssignQty("1.31", total5PinSockets, ref estimate); // 5/6 amps socket box
            // Each socket type maps to its own box item one for one: general sockets to the 5/6 A
            // box, kitchen counter sockets to the combined 5/6 and 15/16 A box, and heavy sockets
            // to the 25 A box with MCB.
            AssignQty("1.32", totalKitchen16A, ref estimate);   // 6 pin 5/6 & 15/16
            AssignQty("1.57", totalHeavy16A, ref estimate);    // 25 amps socket box

            // 3. Fans & Civil accessories
            AssignQty("DSR Civil 10.18", totalFans, ref estimate); // Fan hooks
            // The ceiling fan total drives three items, namely the fan box, the fan and the
            // regulator, so each ceiling fan adds one of each. Wall fans add only point wiring and
            // do not feed these items.
            AssignQty("9.2.3", totalFans, ref estimate);           // BLDC fans
            AssignQty("1.25", totalFans, ref estimate);            // Electronic regulators

            // 4. Lighting Fixtures (60% LED batten, 40% 8-10W LED down lighter)
            int qtyBatten = (int)(totalLightPoints * 0.60);
            // The int cast truncates toward zero, and the downlights take whatever remains, so
            // battens and downlights always add up to the light point total. For example, 7 points
            // give (int)4.2 = 4 battens and 3 downlights.
            int qtyDownlight = totalLightPoints - qtyBatten;
            AssignQty("8.11.1", qtyBatten, ref estimate); // LED batten
            AssignQty("8.3.2", qtyDownlight, ref estimate);   // LED down lighter

            // 5. Distribution Boards
            AssignQty("2.3.1", count6Way, ref estimate);
            // Each board size gets the number of flats whose way count fell into its band above.
            // The total across the four sizes equals the number of flats.
            AssignQty("2.3.2", count8Way, ref estimate);
            AssignQty("2.3.3", count12Way, ref estimate);
            AssignQty("2.3.4", count16Way, ref estimate);

            // 6. MCB & Protection
            AssignQty("2.10.1", totalFlatRooms, ref estimate); // SP
            // One single pole MCB is counted per active room and one double pole MCB per flat. For
            // example, two flats with 4 and 5 active rooms give 9 SP and 2 DP.
            AssignQty("2.10.3", totalFlats, ref estimate); // DP

            // 7. Earthing
            int earthQty = 2;
            // Earthing is a fixed set for the whole building, not scaled by rooms or flats. It is
            // 2 plate electrodes, with 10 m of G.I. strip and 5 m of connection lead per
            // electrode, giving 20 m and 10 m.
            AssignQty("5.4", earthQty, ref estimate);              // 600x600
            AssignQty("5.9", earthQty * 10, ref estimate);          // G.I Strips in meter (10m length per electrode)
            AssignQty("5.12", earthQty * 5, ref estimate);          // Connection leads in meter

            // Sorting for clean layout: Filled DSR first, then NDSR items
            var finalSort = estimate
                .OrderByDescending(x => x.Qty > 0)
                .ThenBy(x => x.DsrCode.ToUpper().Contains("NDSR") || x.DsrCode.ToUpper().Contains("NS") ? 1 : 0)
                .ThenBy(x => x.CategoryGroup)
                .ToList();

            // The ordering above puts items with a quantity first, since true sorts before false
            // in descending order. Within each part, codes containing "NDSR" or "NS" in any case
            // go last. Ties are then broken by CategoryGroup alphabetically. LINQ ordering is
            // stable, so items with equal keys keep their master list order. Serial numbers are
            // then handed out from 1 in that final order.
            int srNo = 1;
            foreach (var item in finalSort)
            {
                // SrNo is stored as text, so it is set to the running counter's string form.
                item.SrNo = srNo.ToString();
                srNo++;
            }

            // The returned list is a new list from ToList, but it holds the same item objects that
            // were changed above.
            return finalSort;
        }

        /// <summary>
        /// Finds the first item whose code matches exactly, which is case-sensitive, and overwrites
        /// its quantity. If no item has that code, nothing happens and no error is raised, so a
        /// misspelled code leaves that item at zero. The list itself is not replaced; only the
        /// matched item is changed.
        /// </summary>
        private static void AssignQty(string dsrCode, double qty, ref List<ElectricalDsrItem> estimate)
        {
            var item = estimate.FirstOrDefault(x => x.DsrCode == dsrCode);
            // A null result means the code is not in the schedule, and the assignment is skipped.
            if (item != null)
            {
                // Integer counts passed in arrive here widened to double, so board, fan and socket
                // quantities are whole numbers stored as doubles.
                item.Qty = qty;
            }
        }
    }
}

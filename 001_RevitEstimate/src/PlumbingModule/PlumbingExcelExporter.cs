/*
 * Builds the internal plumbing measurement sheet as an Excel workbook with EPPlus and saves it to
 * the given path. Fixture counts are first summed over all rooms. Four headed sections of numbered
 * items are then written in order, with quantities taken from those sums, from the room count, or
 * from fixed values. Two local functions share the row cursor: AddHead leaves a blank row, writes
 * a bold title and skips another row, and AddItem fills columns B to E and moves down one row. No
 * exception is caught here, so a failed save reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OfficeOpenXml;

namespace RevitEstimate.PlumbingModule
{ 
    public static class PlumbingExcelExporter
    {
        public static void GenerateIntPlumExcel(string filePath, List<RoomFixtureData> rooms, double tankElevation)
        {
            // The package lives only in memory until GetAsByteArray serialises it, and the using
            // block disposes of it after the file is written.
            using (ExcelPackage package = new ExcelPackage())
            {
                var ws = package.Workbook.Worksheets.Add("INT. PLUM.");

                ws.Cells["C1"].Value = "Internal Plumbing Estimation & Measurement Sheet (Complete DSR)";
                ws.Cells["C1"].Style.Font.Bold = true;
                ws.Cells["C1"].Style.Font.Size = 14;

                // Row 3 holds the column headers in B to E. Row 4 stays blank because the cursor
                // starts at 5.
                ws.Cells["B3"].Value = "Sr. No.";
                ws.Cells["C3"].Value = "Description";
                ws.Cells["D3"].Value = "Unit";
                ws.Cells["E3"].Value = "Qty";
                ws.Cells["B3:E3"].Style.Font.Bold = true;

                // Fixture counts summed across rooms
                int totalWc = rooms.Sum(r => r.WaterClosetQty);
                int totalFaucet = rooms.Sum(r => r.HealthFaucetQty);
                int totalBasin = rooms.Sum(r => r.WashBasinQty);
                int totalSinkQty = rooms.Sum(r => r.KitchenSinkQty);
                int totalShowerQty = rooms.Sum(r => r.ShowerQty);
                int totalUrinalQty = rooms.Sum(r => r.UrinalQty);
                int totalPurifierQty = rooms.Sum(r => r.WaterPurifierQty);
                int totalCoolerQty = rooms.Sum(r => r.WaterCoolerQty);
                int totalGeyserQty = rooms.Sum(r => r.GeyserQty);
                // These Auto totals are zero for any room that is inactive or in a disabled flat,
                // whereas the plain counts above are summed over every room.
                int totalAngleCockQty = rooms.Sum(r => r.AutoAngleCockQty);
                int totalLongBodyQty = rooms.Sum(r => r.AutoLongBodyQty);
                int totalBibCockQty = rooms.Sum(r => r.AutoBibCockQty);
                int totalBottleTrapQty = rooms.Sum(r => r.AutoBottleTrapQty);

                // This row cursor is shared with AddHead and AddItem. The first AddHead moves it
                // to 6 for the title and leaves it at 8, so item 1 lands on row 8, item 30 on row
                // 37, and the next heading on row 39.
                int row = 5;
                AddHead("SUB HEAD-I-SANITARY INSTALLATIONS");
                // Items given a literal 0 still appear in the sheet, with a zero quantity.
                AddItem(1, "White Vitreous china Orissa pattern W.C. pan of size 580x440 mm with integral type foot rests", "Each", 0);
                AddItem(2, "W.C. pan with ISI marked white solid plastic seat and lid", "Each", 0);
                // Items 3 to 5 all follow the water closet total, so each WC adds one of each.
                AddItem(3, "Providing and fixing white vitreous china extended wall mounting type water closet", "Each", totalWc);
                AddItem(4, "Providing & fixing toilet paper holder (C.P. brass)", "Each", totalWc);
                AddItem(5, "Providing and fixing 8 mm dia C.P. / S.S. Jet with flexible tube upto 1 metre long", "Each", totalWc);
                AddItem(6, "Providing and fixing Jaquar Make Hand Shower (Health Faucet) with 8mm Dia, 1.2 Meter Long Flexible Tube", "Each", totalFaucet);
                AddItem(7, "White Vitreous China Wash basin size 630x450 mm with a single 15 mm C.P. brass pillar tap", "Each", totalBasin);
                AddItem(8, "White Vitreous China Wash basin size 550x400 mm with a 15 mm CP Brass single hole basin mixer", "Each", 0);
                AddItem(9, "Providing and fixing CP Brass 32mm size Bottle Trap of approved quality & make", "Each", totalBottleTrapQty);
                // The soap container, towel ring and mirror each follow the wash basin total.
                AddItem(10, "Providing and fixing PTMT liquid soap container 109 mm wide, 125 mm high", "Each", totalBasin);
                AddItem(11, "Providing and fixing PTMT towel ring trapezoidal shape 215 mm long, 200 mm wide", "Each", totalBasin);
                AddItem(12, "Providing and fixing 600x450 mm beveled edge mirror of superior glass complete with 6 mm thick hard board", "Each", totalBasin);
                // Angle valves and PVC connectors use the derived angle cock total: two per basin,
                // two per geyser, one per faucet and one per WC in active rooms.
                AddItem(13, "Providing and fixing C.P. brass angle valve for basin mixer and geyser points (15 mm nominal bore)", "Each", totalAngleCockQty);
                AddItem(14, "Providing and fixing uplasticised PVC connection pipe with brass unions (45 cm length, 15 mm nominal bore)", "Each", totalAngleCockQty);
                AddItem(15, "Providing and fixing C.P. brass shower rose with 15 or 20 mm inlet (100 mm diameter)", "Each", totalShowerQty);
                AddItem(16, "Providing and fixing C.P. brass stop cock (concealed) of standard design (15 mm nominal bore)", "Each", totalShowerQty);
                AddItem(17, "Providing and fixing CP Brass Single lever telephonic wall mixer", "Each", 0);
                // Towel rails count every room in the list, active or not, at one each.
                AddItem(18, "Providing and fixing PTMT towel rail complete with brackets (600 mm long towel rail)", "Each", rooms.Count);
                AddItem(19, "Providing and fixing PTMT soap Dish Holder having length of 138mm", "Each", totalShowerQty);
                AddItem(20, "Kitchen sink with drain board 510x1040 mm bowl depth 200 mm", "Each", totalSinkQty);
                AddItem(21, "Kitchen sink without drain board 610x510 mm bowl depth 200 mm", "Each", 0);
                AddItem(22, "Providing & fixing PVC waste pipe for sink including PVC waste fittings Complete (Flexible Pipe 32mm Dia)", "Each", totalSinkQty);
                AddItem(23, "Providing and fixing C.P. brass bib cock of approved quality (15mm nominal bore)", "Each", totalBibCockQty);
                AddItem(24, "Providing and fixing C.P. brass long body bib cock of approved quality (15mm nominal bore)", "Each", totalLongBodyQty);
                // Extension nipples are the sum of the angle cock and long body totals; for
                // example, 6 and 2 give 8.
                AddItem(25, "Providing and fixing C.P. Brass extension nipple (size 15 mm x 50 mm)", "Each", totalAngleCockQty + totalLongBodyQty);
                AddItem(26, "Providing and fixing white vitreous china battery based infrared sensor operated urinal", "Each", totalUrinalQty);
                // The partition slab is 0.375 sqm per gap between urinals, so 3 urinals give 2 ×
                // 0.375 = 0.75. The guard keeps zero urinals at 0 instead of -0.375.
                AddItem(27, "Providing and fixing stone slab for urinal partitions (Granite Stone of approved shade)", "sqm", totalUrinalQty > 0 ? (totalUrinalQty - 1) * 0.375 : 0);
                AddItem(28, "Providing and fixing of Kent Elite Plus Water Purifier (RO+UV+UF+TDS Control)", "Each", totalPurifierQty);
                AddItem(29, "Providing and fixing of Water Cooler (Voltas Make)", "Each", totalCoolerQty);
                AddItem(30, "Providing and fixing of storage type electric hot water heater (Capacity 25 Liters)", "Each", totalGeyserQty);

                AddHead("SUB HEAD-II-WATER SUPPLY");
                // Concealed CPVC takes 6.5 per room, times 0.4, 0.6 and 0.2 for the 15, 20 and 25
                // mm sizes, so 4 rooms give 10.4, 15.6 and 5.2 metres.
                double estCpvc15 = rooms.Count * 6.5 * 0.4;
                double estCpvc20 = rooms.Count * 6.5 * 0.6;
                double estCpvc25 = rooms.Count * 6.5 * 0.2;
                double estCpvc32 = 0;

                // Exposed CPVC gives each room 12 × 0.5 = 6 metres of both 20 and 25 mm pipe. The
                // 32 and 40 mm sizes stay at zero.
                double estCpvc20Pipe = rooms.Count * 12.0 * 0.5;
                double estCpvc25Pipe = rooms.Count * 12.0 * 0.5;
                double estCpvc32Pipe = 0;
                double estCpvc40Pipe = 0;

                AddItem(31, "Providing and fixing CPVC pipes Concealed work - For Internal Toilet - 15 mm nominal outer dia Pipes", "Metre", estCpvc15);
                AddItem(32, "Providing and fixing CPVC pipes Concealed work - For Internal Toilet - 20 mm nominal outer dia Pipes", "Metre", estCpvc20);
                AddItem(33, "Providing and fixing CPVC pipes Concealed work - For Internal Toilet - 25 mm nominal outer dia Pipes", "Metre", estCpvc25);
                AddItem(34, "Providing and fixing CPVC pipes Concealed work - For Internal Toilet - 32 mm nominal outer dia Pipes", "Metre", estCpvc32);
                AddItem(35, "Providing and fixing CPVC pipes Internal work - Exposed on wall - 20 mm nominal bore", "Metre", estCpvc20Pipe);
                AddItem(36, "Providing and fixing CPVC pipes Internal work - Exposed on wall - 25 mm nominal bore", "Metre", estCpvc25Pipe);
                AddItem(37, "Providing and fixing CPVC pipes Internal work - Exposed on wall - 32 mm nominal bore", "Metre", estCpvc32Pipe);
                AddItem(38, "Providing and fixing CPVC pipes Internal work - Exposed on wall - 40 mm nominal bore", "Metre", estCpvc40Pipe);

                // The GI terrace loop is a fixed 33 metres of 65 mm pipe, independent of the
                // rooms, and item 46 paints that same length.
                AddItem(39, "Providing and fixing GI pipes complete with GI fittings - Terrace loop & Tank Filling Pipe - 20 mm nominal bore", "Metre", 0);
                AddItem(40, "Providing and fixing GI pipes complete with GI fittings - Terrace loop & Tank Filling Pipe - 25 mm nominal bore", "Metre", 0);
                AddItem(41, "Providing and fixing GI pipes complete with GI fittings - Terrace loop & Tank Filling Pipe - 32 mm nominal bore", "Metre", 0);
                AddItem(42, "Providing and fixing GI pipes complete with GI fittings - Terrace loop & Tank Filling Pipe - 40 mm nominal bore", "Metre", 0);
                AddItem(43, "Providing and fixing GI pipes complete with GI fittings - Terrace loop & Tank Filling Pipe - 50 mm nominal bore", "Metre", 0);
                AddItem(44, "Providing and fixing GI pipes complete with GI fittings - Terrace loop & Tank Filling Pipe - 65 mm nominal bore", "Metre", 33.0);
                AddItem(45, "Providing and fixing GI pipes complete with GI fittings - Terrace loop & Tank Filling Pipe - 80 mm nominal bore", "Metre", 0);
                AddItem(46, "Painting G.I. pipes and fittings with two coats of anti-corrosive bitumastic paint - 65mm diameter pipe", "Metre", 33.0);

                AddItem(47, "Providing and fixing G.I. Union in G.I. pipe including cutting and threading - 20mm diameter pipe", "Each", 0);
                AddItem(48, "Providing and fixing G.I. Union in G.I. pipe including cutting and threading - 25mm diameter pipe", "Each", 0);
                // One union per 6 metres, plus one: (int)(33.0 / 6.0) truncates 5.5 to 5, giving 6
                // unions.
                AddItem(49, "Providing and fixing G.I. Union in G.I. pipe including cutting and threading - 65mm diameter pipe", "Each", (int)(33.0 / 6.0) + 1);

                AddHead("SUB HEAD-III-DRAINAGE & SANITARY DISPOSAL (SWR PIPES)");
                // Drainage scales with the room count. With 4 rooms this gives 12 m of 75 mm pipe,
                // 20 m of 110 mm pipe, 8 and 12 fittings, and 4 floor traps.
                AddItem(50, "Providing and fixing Sand Cast Iron / SWR PVC pipes (Soil, Waste and Vent pipes) - 75 mm dia", "Metre", rooms.Count * 3.0);
                AddItem(51, "Providing and fixing Sand Cast Iron / SWR PVC pipes (Soil, Waste and Vent pipes) - 110 mm dia", "Metre", rooms.Count * 5.0);
                AddItem(52, "Providing and fixing SWR PVC fittings (Bends, Tees, Cowls, Shoes) - 75 mm", "Each", rooms.Count * 2);
                AddItem(53, "Providing and fixing SWR PVC fittings (Bends, Tees, Cowls, Shoes) - 110 mm", "Each", rooms.Count * 3);
                AddItem(54, "Providing and fixing Floor Trap (Jali Trap) with C.P. grating - 110x75 mm", "Each", rooms.Count);

                AddHead("SUB HEAD-IV-RAIN WATER & STORMWATER DRAINAGE");
                // Rain water items are fixed amounts regardless of input: 25 m of 110 mm pipe, 4
                // outlets and 2 chambers.
                AddItem(55, "Providing and fixing Rain Water pipes (UPVC / SWR) on external walls - 110 mm diameter", "Metre", 25.0);
                AddItem(56, "Providing and fixing Rain Water pipes (UPVC / SWR) on external walls - 160 mm diameter", "Metre", 0);
                AddItem(57, "Providing and fixing Rain Water outlet cowls / Rain water heads at terrace level", "Each", 4);
                AddItem(58, "Construction of Brick Masonry inspection chamber / Manhole with RCC cover", "Each", 2);

                // Column widths are fitted after all cells are filled, so the long descriptions
                // are measured.
                ws.Cells.AutoFitColumns();
                // WriteAllBytes creates the file at filePath or overwrites an existing one.
                File.WriteAllBytes(filePath, package.GetAsByteArray());

                // AddHead and AddItem are local functions declared after their calls, which C#
                // allows. Both capture ws and row, so their calls must run in sheet order.
                void AddHead(string title)
                {
                    // The leading increment leaves one blank row before each title, and adding 2
                    // afterwards leaves one blank row before the first item.
                    row++;
                    ws.Cells[row, 3].Value = title;
                    ws.Cells[row, 3].Style.Font.Bold = true;
                    row = row + 2;
                }

                // Every quantity is stored in column E as a double, so integer counts from the
                // sums arrive as whole-number doubles.
                void AddItem(int sr, string desc, string unit, double qty)
                {
                    ws.Cells[row, 2].Value = sr;
                    ws.Cells[row, 3].Value = desc;
                    ws.Cells[row, 4].Value = unit;
                    ws.Cells[row, 5].Value = qty;
                    row++;
                }
            }
        }
    }
}

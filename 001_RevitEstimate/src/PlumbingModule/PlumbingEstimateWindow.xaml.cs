/*
 * Builds a plumbing estimate window over a Revit document. On construction it turns levels, floors
 * and rooms into a per-room fixture matrix, fills the pipe material and diameter choices, and
 * tallies schedule rows, routed pipes, plumbing fixtures and mechanical equipment into a
 * quantities grid. The room matrix is shown grouped by FlatHeader, and a check box on each group
 * sets IsFlatEnabled for every room in it. Generating the report keeps the rows whose flat is
 * enabled and whose room is active, stamps the chosen tank level's elevation on them, and passes
 * them with the current pipe choices to PlumbingDsrCalculator.GenerateEstimate. The resulting
 * items are kept in _currentDsrItems, shown grouped by CategoryGroup with a grand total, and can
 * then be exported as an HTML-based .xls file or as a CSV file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Plumbing;
using Microsoft.Win32;

namespace RevitEstimate.PlumbingModule
{
    public partial class PlumbingEstimateWindow : Window
    {
        /// <summary>
        /// Revit document given to the constructor; every collector and GetElement lookup in the
        /// window reads from it, so it must be set before any loader runs.
        /// </summary>
        private Document _doc;

        /// <summary>
        /// Default fixture mounting heights, built in LoadRevitDataToUI and bound to
        /// GridFixturesConfig.
        /// </summary>
        public List<FixtureConfig> FixturesSetup { get; set; }
        /// <summary>
        /// One row per room with an area above zero, kept in the order the rooms were found; the
        /// grid shows a separately ordered list, while BtnGenerateReport_Click filters this list.
        /// </summary>
        public List<RoomFixtureData> RoomMatrix { get; set; }
        private CollectionViewSource _roomViewSource;
        private CollectionViewSource _dsrViewSource;
        /// <summary>
        /// Stays null until BtnGenerateReport_Click runs, and BtnExportDsrExcel_Click refuses to
        /// export while it is null or empty.
        /// </summary>
        private List<DsrEstimateItem> _currentDsrItems;

        public PlumbingEstimateWindow(Document doc)
        {
            InitializeComponent();
            _doc = doc;

            // The three loaders fill separate controls and share no state, so their order does not
            // change the result; each one needs _doc to be set first.
            LoadRevitDataToUI();
            InitializePipeDropdowns();
            LoadBimModelQuantities(); // 🚀 BIM Quantities Tab Populated
        }

        private void InitializePipeDropdowns()
        {
            string[] waterMats = { "CPVC", "PPR", "UPVC", "HDPE", "GI", "Copper", "Stainless Steel", "DI", "MS" };
            // The chained assignment gives the main, branch and distribution material boxes the
            // same array instance, so the three lists always offer the same materials.
            CmbWS_MainMat.ItemsSource = CmbWS_BranchMat.ItemsSource = CmbWS_DistMat.ItemsSource = waterMats;
            CmbWS_MainDia.ItemsSource = new[] { "32 mm", "40 mm", "50 mm" };
            CmbWS_BranchDia.ItemsSource = new[] { "20 mm", "25 mm", "32 mm" };
            CmbWS_DistDia.ItemsSource = new[] { "15 mm", "20 mm" };
            // These defaults pick CPVC for all three water supply tiers, with 50 mm for main, 25
            // mm for branch and 15 mm for distribution.
            SetDefault(CmbWS_MainMat, 0); SetDefault(CmbWS_MainDia, 2);
            SetDefault(CmbWS_BranchMat, 0); SetDefault(CmbWS_BranchDia, 1);
            SetDefault(CmbWS_DistMat, 0); SetDefault(CmbWS_DistDia, 0);

            string[] sanMats = { "uPVC SWR", "Cast Iron (CI)", "HDPE", "PP" };
            CmbSan_MainMat.ItemsSource = CmbSan_BranchMat.ItemsSource = CmbSan_DistMat.ItemsSource = sanMats;
            CmbSan_MainDia.ItemsSource = new[] { "110 mm", "160 mm" };
            CmbSan_BranchDia.ItemsSource = new[] { "75 mm", "90 mm", "110 mm" };
            CmbSan_DistDia.ItemsSource = new[] { "40 mm", "50 mm", "75 mm", "90 mm", "110 mm" };
            SetDefault(CmbSan_MainMat, 0); SetDefault(CmbSan_MainDia, 0);
            SetDefault(CmbSan_BranchMat, 0); SetDefault(CmbSan_BranchDia, 0);
            // Index 4 selects 110 mm, the last of the five sanitary distribution sizes.
            SetDefault(CmbSan_DistMat, 0); SetDefault(CmbSan_DistDia, 4);

            string[] wwMats = { "uPVC SWR", "Cast Iron (CI)", "HDPE", "PP", "Stoneware/Vitrified Clay" };
            CmbWW_MainMat.ItemsSource = CmbWW_BranchMat.ItemsSource = CmbWW_DistMat.ItemsSource = wwMats;
            CmbWW_MainDia.ItemsSource = new[] { "110 mm", "160 mm" };
            CmbWW_BranchDia.ItemsSource = new[] { "75 mm", "90 mm", "110 mm" };
            CmbWW_DistDia.ItemsSource = new[] { "40 mm", "50 mm", "75 mm" };
            SetDefault(CmbWW_MainMat, 0); SetDefault(CmbWW_MainDia, 0);
            SetDefault(CmbWW_BranchMat, 0); SetDefault(CmbWW_BranchDia, 0);
            SetDefault(CmbWW_DistMat, 0); SetDefault(CmbWW_DistDia, 1);

            string[] rwMats = { "uPVC SWR", "HDPE", "Cast Iron", "RCC", "GRP/FRP", "Stoneware/Vitrified Clay" };
            CmbRW_MainMat.ItemsSource = CmbRW_BranchMat.ItemsSource = CmbRW_DistMat.ItemsSource = rwMats;
            CmbRW_MainDia.ItemsSource = new[] { "110 mm", "160 mm" };
            CmbRW_BranchDia.ItemsSource = new[] { "75 mm", "90 mm", "110 mm" };
            CmbRW_DistDia.ItemsSource = new[] { "75 mm", "90 mm", "110 mm" };
            SetDefault(CmbRW_MainMat, 0); SetDefault(CmbRW_MainDia, 0);
            SetDefault(CmbRW_BranchMat, 0); SetDefault(CmbRW_BranchDia, 0);
            SetDefault(CmbRW_DistMat, 0); SetDefault(CmbRW_DistDia, 0);
        }

        /// <summary>
        /// Sets a selection only when that index exists, so a shorter list leaves the box
        /// unselected instead of throwing; for example, index 2 on a three-item list selects the
        /// third item.
        /// </summary>
        private void SetDefault(System.Windows.Controls.ComboBox cmb, int index) { if (cmb.Items.Count > index) cmb.SelectedIndex = index; }

        private void LoadRevitDataToUI()
        {
            // Levels are sorted by elevation so the last one is the highest, which becomes the
            // default tank level; a model without levels leaves the box with no selection.
            var levels = new FilteredElementCollector(_doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation).ToList();
            CmbTankLevel.ItemsSource = levels;
            if (levels.Count > 0) CmbTankLevel.SelectedIndex = levels.Count - 1;

            FixturesSetup = new List<FixtureConfig>
            {
                new FixtureConfig { FixtureName = "Wash Basin (WB Point)", HeightFromFFL = 0.6 },
                new FixtureConfig { FixtureName = "Health Faucet (HF)", HeightFromFFL = 0.38 },
                new FixtureConfig { FixtureName = "Geyser Inlet / Outlet", HeightFromFFL = 2.0 },
                new FixtureConfig { FixtureName = "Kitchen Sink / Lab Sink", HeightFromFFL = 0.9 },
                new FixtureConfig { FixtureName = "Shower Head", HeightFromFFL = 2.0 }
            };
            GridFixturesConfig.ItemsSource = FixturesSetup;

            var floors = new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_Floors).WhereElementIsNotElementType().OfType<Autodesk.Revit.DB.Floor>().ToList();
            Dictionary<ElementId, double> levelFloorAreaMap = new Dictionary<ElementId, double>();
            foreach (var fl in floors)
            {
                ElementId lvlId = fl.LevelId;
                // Floor areas are summed per level in square metres; a floor without a computed
                // area parameter adds 0.
                double areaInternal = fl.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED)?.AsDouble() ?? 0.0;
                double areaM2 = UnitUtils.ConvertFromInternalUnits(areaInternal, UnitTypeId.SquareMeters);
                if (levelFloorAreaMap.ContainsKey(lvlId)) levelFloorAreaMap[lvlId] += areaM2; else levelFloorAreaMap[lvlId] = areaM2;
            }

            // Rooms whose area is zero are dropped before they are grouped by level.
            var rooms = new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_Rooms).WhereElementIsNotElementType().Cast<Autodesk.Revit.DB.Architecture.Room>().Where(r => r.Area > 0).ToList();
            RoomMatrix = new List<RoomFixtureData>();

            var groupedByLevel = rooms.GroupBy(r => r.LevelId);
            foreach (var group in groupedByLevel)
            {
                // Rooms whose level cannot be resolved are labelled Unassigned and get a base
                // elevation of 0.
                Level lvl = _doc.GetElement(group.Key) as Level;
                string lvlName = lvl?.Name ?? "Unassigned";
                double baseElev = lvl != null ? UnitUtils.ConvertFromInternalUnits(lvl.Elevation, UnitTypeId.Meters) : 0.0;
                // Every room row on a level gets this level-wide area. It comes from the summed
                // floor slabs when the level has any, and otherwise from the total of the level's
                // room areas; for example, rooms of 12 and 8 m² on a level without floors both get
                // 20.
                double floorSlabArea = (lvl != null && levelFloorAreaMap.ContainsKey(lvl.Id)) ? levelFloorAreaMap[lvl.Id] : group.Sum(r => UnitUtils.ConvertFromInternalUnits(r.Area, UnitTypeId.SquareMeters));

                // Rooms are ordered by the X centre of their bounding box so that neighbouring
                // rooms are visited one after another for flat numbering; a room with no box sorts
                // as X = 0.
                var sortedRooms = group.OrderBy(r => r.get_BoundingBox(null) != null ? (r.get_BoundingBox(null).Min.X + r.get_BoundingBox(null).Max.X) / 2.0 : 0).ToList();
                int currentFlatIdx = 1;
                // Sentinel meaning that no room has been seen yet on this level, so the first room
                // never starts a new flat.
                double prevX = -999999;

                foreach (var room in sortedRooms)
                {
                    BoundingBoxXYZ box = room.get_BoundingBox(null);
                    double cx = box != null ? UnitUtils.ConvertFromInternalUnits((box.Min.X + box.Max.X) / 2.0, UnitTypeId.Meters) : 0;
                    double cy = box != null ? UnitUtils.ConvertFromInternalUnits((box.Min.Y + box.Max.Y) / 2.0, UnitTypeId.Meters) : 0;

                    // A jump of more than 12 m in X between consecutive room centres starts a new
                    // flat; centres at 0, 5 and 20 m give flats 1, 1 and 2. The index restarts at
                    // 1 on each level.
                    if (prevX != -999999 && Math.Abs(cx - prevX) > 12.0) currentFlatIdx++;
                    prevX = cx;

                    double perimM = UnitUtils.ConvertFromInternalUnits(room.Perimeter, UnitTypeId.Meters);
                    // The room type comes from lowercase substring matches on the name, so "Master
                    // Bathroom" counts as wet through "bath", and one name can set several flags
                    // at once.
                    string rName = room.Name.ToLower();
                    bool isWet = rName.Contains("toilet") || rName.Contains("bath") || rName.Contains("wc") || rName.Contains("powder");
                    bool isKit = rName.Contains("kitchen");
                    bool isLaun = rName.Contains("utility") || rName.Contains("wash");
                    bool isSemi = rName.Contains("balcony") || rName.Contains("stilt") || rName.Contains("open");

                    // Wet, kitchen and laundry rooms take precedence over semi-wet in ZoneType and
                    // SortOrder, so a "Kitchen Balcony" becomes a Wet Room with sort order 1.
                    bool isWetFixtureRoom = isWet || isKit || isLaun;
                    bool appearBool = isSemi;

                    // Default fixture counts follow the flags. A wet room gets one each of basin,
                    // WC, health faucet, shower and geyser, a kitchen gets one sink, a laundry
                    // gets one basin, and every active room gets one washing machine. Dry rooms
                    // are still added, but IsRoomActive is false for them, so the report filter
                    // drops them.
                    RoomMatrix.Add(new RoomFixtureData
                    {
                        LevelName = lvlName,
                        FlatNumber = currentFlatIdx,
                        IsFlatEnabled = true,
                        RoomTag = room.Name + " - " + room.Number,
                        RoomName = room.Name,
                        ZoneType = isWetFixtureRoom ? "Wet Room" : (isSemi ? "Semi-Wet / Open" : "Dry Room"),
                        SortOrder = isWetFixtureRoom ? 1 : (appearBool ? 2 : 3),
                        IsRoomActive = isWetFixtureRoom || appearBool,
                        FloorElevation = baseElev,
                        RoomPerimeter = perimM,
                        RoomArea = floorSlabArea,
                        RoomCenterX = cx,
                        RoomCenterY = cy,
                        WashBasinQty = (isWet || isLaun) ? 1 : 0,
                        WaterClosetQty = isWet ? 1 : 0,
                        HealthFaucetQty = isWet ? 1 : 0,
                        KitchenSinkQty = isKit ? 1 : 0,
                        ShowerQty = isWet ? 1 : 0,
                        GeyserQty = isWet ? 1 : 0,
                        WashingMachineQty = (isWetFixtureRoom || appearBool) ? 1 : 0
                    });
                }
            }

            // The grid shows a separate list ordered by floor elevation, then flat, then zone sort
            // order, grouped on FlatHeader; RoomMatrix itself keeps the order in which rooms were
            // found.
            var orderedMatrix = RoomMatrix.OrderBy(r => r.FloorElevation).ThenBy(r => r.FlatNumber).ThenBy(r => r.SortOrder).ToList();
            _roomViewSource = new CollectionViewSource { Source = orderedMatrix };
            _roomViewSource.GroupDescriptions.Add(new PropertyGroupDescription("FlatHeader"));
            GridRoomMatrix.ItemsSource = _roomViewSource.View;
        }

        private void LoadBimModelQuantities()
        {
            // All four sources append to one list, which becomes the quantities grid's source once
            // at the end.
            var bimList = new List<BimElementQuantity>();

            // 1. Pipe Schedules scan
            var schedules = new FilteredElementCollector(_doc).OfClass(typeof(ViewSchedule)).Cast<ViewSchedule>().ToList();
            foreach (var schedule in schedules)
            {
                // Only schedules whose name contains "pipe" or "plumbing", in any letter case, are
                // read.
                if (schedule.Name.ToLower().Contains("pipe") || schedule.Name.ToLower().Contains("plumbing"))
                {
                    TableData tableData = schedule.GetTableData();
                    TableSectionData sectionData = tableData?.GetSectionData(SectionType.Body);
                    if (sectionData != null && sectionData.NumberOfRows > 1)
                    {
                        // Body row 0 is skipped as the header, which is why at least two rows are
                        // required before this loop runs.
                        for (int r = 1; r < sectionData.NumberOfRows; r++)
                        {
                            string typeName = sectionData.GetCellText(r, 0);
                            string lengthOrArea = "";
                            // The last cell in the row that contains an "m" or parses as a number
                            // wins; cells "PVC", "110 mm" and "12.5 m" leave "12.5 m".
                            for (int c = 0; c < sectionData.NumberOfColumns; c++)
                            {
                                string val = sectionData.GetCellText(r, c);
                                if (val.ToLower().Contains("m") || double.TryParse(val, out _)) { lengthOrArea = val; }
                            }

                            if (!string.IsNullOrEmpty(typeName))
                            {
                                double numVal = 0;
                                // The first run of digits with an optional decimal part is taken,
                                // so "12.5 m" gives 12.5. When nothing matches, or the value is 0,
                                // the row is counted as a quantity of 1.
                                double.TryParse(Regex.Match(lengthOrArea, @"\d+[\.]?\d*").Value, out numVal);
                                bimList.Add(new BimElementQuantity
                                {
                                    Category = "Pipe Schedule",
                                    FamilyName = schedule.Name,
                                    TypeName = typeName,
                                    SystemType = "Schedule Import",
                                    Quantity = numVal > 0 ? numVal : 1.0,
                                    Unit = "Metres/Nos",
                                    Level = "From Schedule"
                                });
                            }
                        }
                    }
                }
            }

            // 2. Routed Pipes grouped by Type + Level
            var pipes = new FilteredElementCollector(_doc).OfClass(typeof(Pipe)).Cast<Pipe>().ToList();
            // Pipes are grouped by their Name and reference level name, so the same type on two
            // levels gives two rows.
            var pipeGroups = pipes.GroupBy(p => new { TypeName = p.Name, LevelName = p.ReferenceLevel?.Name ?? "Unassigned" });
            foreach (var grp in pipeGroups)
            {
                double totalLengthM = grp.Sum(p =>
                {
                    double len = 0;
                    // A pipe without a curve location adds 0 length; each length is converted from
                    // internal units to metres before summing.
                    if (p.Location is LocationCurve loc && loc.Curve != null) { len = loc.Curve.Length; }
                    return UnitUtils.ConvertFromInternalUnits(len, UnitTypeId.Meters);
                });

                var firstPipe = grp.First();
                // The first pipe's type supplies the family name for the whole group; "Pipe
                // Family" is used when that type cannot be found.
                string famName = (firstPipe.Document.GetElement(firstPipe.GetTypeId()) as ElementType)?.FamilyName ?? "Pipe Family";

                bimList.Add(new BimElementQuantity
                {
                    Category = "Pipes (Model)",
                    FamilyName = famName,
                    TypeName = grp.Key.TypeName,
                    SystemType = "Plumbing / MEP",
                    Quantity = totalLengthM,
                    Unit = "Metres",
                    Level = grp.Key.LevelName
                });
            }

            // 3. Placed Plumbing/Sanitary Fixtures
            var fixtures = new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_PlumbingFixtures).WhereElementIsNotElementType().Cast<FamilyInstance>().ToList();
            // Fixtures are counted per family, type and level name, and each group becomes one row
            // measured in Nos.
            var fixGroups = fixtures.GroupBy(f => new { FamName = f.Symbol.FamilyName, TypeName = f.Symbol.Name, LevelName = _doc.GetElement(f.LevelId)?.Name ?? "Unassigned" });
            foreach (var fg in fixGroups)
            {
                bimList.Add(new BimElementQuantity { Category = "Plumbing Fixtures", FamilyName = fg.Key.FamName, TypeName = fg.Key.TypeName, SystemType = "Sanitary / Fixture", Quantity = fg.Count(), Unit = "Nos", Level = fg.Key.LevelName });
            }

            // 4. Mechanical Equipment (Tanks, Pumps)
            var equips = new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_MechanicalEquipment).WhereElementIsNotElementType().Cast<FamilyInstance>().ToList();
            // Equipment is grouped and counted the same way as fixtures.
            var equipGrps = equips.GroupBy(e => new { FamName = e.Symbol.FamilyName, TypeName = e.Symbol.Name, LevelName = _doc.GetElement(e.LevelId)?.Name ?? "Unassigned" });
            foreach (var eg in equipGrps)
            {
                bimList.Add(new BimElementQuantity { Category = "Mechanical Equipment", FamilyName = eg.Key.FamName, TypeName = eg.Key.TypeName, SystemType = "Tank / Equipment", Quantity = eg.Count(), Unit = "Nos", Level = eg.Key.LevelName });
            }

            GridBimQuantities.ItemsSource = bimList;
        }

        /// <summary>
        /// Handles the check box in a flat group header. Its DataContext is the
        /// CollectionViewGroup, and every room in that group takes the box's state, with an
        /// indeterminate box treated as unchecked.
        /// </summary>
        private void FlatToggle_Click(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox cb && cb.DataContext is CollectionViewGroup group)
            {
                bool state = cb.IsChecked ?? false;
                foreach (var itemObj in group.Items) { var item = (RoomFixtureData)itemObj; item.IsFlatEnabled = state; }
                // Refresh redraws the rows so that their cells show the new IsFlatEnabled value.
                GridRoomMatrix.Items.Refresh();
            }
        }

        private void BtnGenerateReport_Click(object sender, RoutedEventArgs e)
        {
            // Only rooms in an enabled flat that are also marked active go into the estimate.
            var activeRows = RoomMatrix.Where(r => r.IsFlatEnabled && r.IsRoomActive).ToList();
            Level selectedTankLevel = CmbTankLevel.SelectedItem as Level;
            // Without a selected tank level, every active row gets a tank elevation of 0.
            double tankElevM = selectedTankLevel != null ? UnitUtils.ConvertFromInternalUnits(selectedTankLevel.Elevation, UnitTypeId.Meters) : 0.0;
            foreach (var row in activeRows) { row.TankElevation = tankElevM; }

            // Each pipe choice is read from the combo box's Text, which is the displayed
            // selection, so a box with no selection yields an empty string.
            var pipeConfig = new PipeSelectionConfig
            {
                WS_MainMat = CmbWS_MainMat.Text, WS_MainDia = CmbWS_MainDia.Text,
                WS_BranchMat = CmbWS_BranchMat.Text, WS_BranchDia = CmbWS_BranchDia.Text,
                WS_DistMat = CmbWS_DistMat.Text, WS_DistDia = CmbWS_DistDia.Text,
                San_MainMat = CmbSan_MainMat.Text, San_MainDia = CmbSan_MainDia.Text,
                San_BranchMat = CmbSan_BranchMat.Text, San_BranchDia = CmbSan_BranchDia.Text,
                San_DistMat = CmbSan_DistMat.Text, San_DistDia = CmbSan_DistDia.Text,
                WW_MainMat = CmbWW_MainMat.Text, WW_MainDia = CmbWW_MainDia.Text,
                WW_BranchMat = CmbWW_BranchMat.Text, WW_BranchDia = CmbWW_BranchDia.Text,
                WW_DistMat = CmbWW_DistMat.Text, WW_DistDia = CmbWW_DistDia.Text,
                RW_MainMat = CmbRW_MainMat.Text, RW_MainDia = CmbRW_MainDia.Text,
                RW_BranchMat = CmbRW_BranchMat.Text, RW_BranchDia = CmbRW_BranchDia.Text,
                RW_DistMat = CmbRW_DistMat.Text, RW_DistDia = CmbRW_DistDia.Text
            };

            _currentDsrItems = PlumbingDsrCalculator.GenerateEstimate(activeRows, pipeConfig);

            // A new view replaces the previous one on each run, so the grid always shows only the
            // latest estimate.
            _dsrViewSource = new CollectionViewSource { Source = _currentDsrItems };
            _dsrViewSource.GroupDescriptions.Add(new PropertyGroupDescription("CategoryGroup"));
            GridDsrEstimate.ItemsSource = _dsrViewSource.View;

            // The grand total is the sum of every item's Amount, shown with two decimals and group
            // separators in the current culture; 123456.7 becomes 123,456.70 in an en-US culture.
            double grandTotal = _currentDsrItems.Sum(item => item.Amount);
            TxtTotalAmount.Text = grandTotal.ToString("N2");
            // Switches to the fifth tab (index 4) once the estimate is ready.
            MainTabControl.SelectedIndex = 4;
        }

        /// <summary>
        /// Writes _currentDsrItems to the path the user picks, as an HTML table when the name ends
        /// in .xls and as CSV otherwise.
        /// </summary>
        private void BtnExportDsrExcel_Click(object sender, RoutedEventArgs e)
        {
            if (_currentDsrItems == null || _currentDsrItems.Count == 0)
            {
                MessageBox.Show("No DSR estimate data found to export! Please generate the estimate first.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            SaveFileDialog sfd = new SaveFileDialog { Filter = "Excel Workbook (*.xls)|*.xls|CSV File (*.csv)|*.csv", FileName = "MEP_Plumbing_DSR_Estimate.xls", Title = "Select Destination Folder and File Name" };
            if (sfd.ShowDialog() == true)
            {
                // A file that is still open in another program cannot be written; that is
                // reported and nothing is opened.
                try
                {
                    // The branch depends on the file name's ending, not on the filter index. The
                    // .xls output is an HTML document with Office namespaces, which Excel opens as
                    // a sheet, and the ".xls" match is case-sensitive.
                    if (sfd.FileName.EndsWith(".xls"))
                    {
                        System.Text.StringBuilder html = new System.Text.StringBuilder();
                        html.AppendLine("<html xmlns:o=\"urn:schemas-microsoft-com:office:office\" xmlns:x=\"urn:schemas-microsoft-com:office:excel\" xmlns=\"http://www.w3.org/TR/REC-html40\">");
                        html.AppendLine("<head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\"><style>");
                        html.AppendLine("table { border-collapse: collapse; width: 100%; font-family: Calibri, sans-serif; }");
                        html.AppendLine("th { background-color: #007ACC; color: white; border: 1px solid #000000; padding: 8px; text-align: center; font-weight: bold; }");
                        html.AppendLine("td { border: 1px solid #cccccc; padding: 6px; font-size: 11pt; }");
                        html.AppendLine("</style></head>");
                        html.AppendLine("<body>");
                        html.AppendLine("<h2>Advanced MEP Plumbing DSR Estimation &amp; Measurement Sheet</h2>");
                        html.AppendLine("<table>");
                        html.AppendLine("<tr><th>Group Category</th><th>Sr. No.</th><th>DSR Code</th><th>Description of Item</th><th>Logic / Remark</th><th>Unit</th><th>Quantity</th><th>Rate (₹)</th><th>Amount (₹)</th></tr>");
                        foreach (var item in _currentDsrItems)
                        {
                            html.AppendLine("<tr>");
                            html.AppendLine("<td>" + item.CategoryGroup + "</td>");
                            html.AppendLine("<td style=\"text-align:center;\">" + item.SrNo + "</td>");
                            html.AppendLine("<td style=\"text-align:center;\">" + item.DsrCode + "</td>");
                            // Description and Remark are HTML-encoded; the other fields are
                            // written as they are.
                            html.AppendLine("<td>" + System.Net.WebUtility.HtmlEncode(item.Description) + "</td>");
                            html.AppendLine("<td style=\"color:#555555; font-style:italic;\">" + System.Net.WebUtility.HtmlEncode(item.Remark) + "</td>");
                            html.AppendLine("<td style=\"text-align:center;\">" + item.Unit + "</td>");
                            // The numbers use N2 in the current culture, so 1234.5 becomes
                            // 1,234.50.
                            html.AppendLine(string.Format("<td style=\"text-align:right;\">{0:N2}</td>", item.Qty));
                            html.AppendLine(string.Format("<td style=\"text-align:right;\">{0:N2}</td>", item.Rate));
                            html.AppendLine(string.Format("<td style=\"text-align:right; font-weight:bold;\">{0:N2}</td>", item.Amount));
                            html.AppendLine("</tr>");
                        }
                        html.AppendLine("</table>");
                        html.AppendLine("</body></html>");
                        System.IO.File.WriteAllText(sfd.FileName, html.ToString(), System.Text.Encoding.UTF8);
                    }
                    else
                    {
                        System.Text.StringBuilder csv = new System.Text.StringBuilder();
                        csv.AppendLine("Group Category,Sr. No.,DSR Code,Description,Remark,Unit,Qty,Rate,Amount");
                        foreach (var item in _currentDsrItems)
                        {
                            // CSV quoting wraps the field in quotes and doubles every inner quote,
                            // so a description of 2" pipe becomes "2"" pipe".
                            string cleanDesc = "\"" + item.Description.Replace("\"", "\"\"") + "\"";
                            // A null Remark becomes an empty quoted field, because the
                            // null-conditional yields null and null plus a quote is just the
                            // quote.
                            string cleanRem = "\"" + (item.Remark?.Replace("\"", "\"\"") + "\"");
                            // The numbers are written with the invariant formatting, so a culture
                            // whose decimal separator is a comma cannot split the CSV columns.
                            csv.AppendLine(FormattableString.Invariant($"\"{item.CategoryGroup}\",{item.SrNo},{item.DsrCode},{cleanDesc},{cleanRem},{item.Unit},{item.Qty},{item.Rate},{item.Amount}"));
                        }
                        // Encoding.UTF8 writes a byte order mark at the start of the file,
                        // followed by the CSV text.
                        System.IO.File.WriteAllText(sfd.FileName, csv.ToString(), System.Text.Encoding.UTF8);
                    }
                }
                catch (System.IO.IOException ex)
                {
                    MessageBox.Show("Error exporting file: " + ex.Message, "Export Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    // Returning here skips both the success message and the attempt to open the
                    // file.
                    return;
                }
                MessageBox.Show("Estimate successfully exported to your chosen folder!", "Success", MessageBoxButton.OK, MessageBoxImage.Information);
                // The saved file is passed to Process.Start, and any exception from that call is
                // ignored, so a file that cannot be opened still counts as exported.
                try { System.Diagnostics.Process.Start(sfd.FileName); } catch { }
            }
        }
    }
}

/*
 * Builds the electrical estimate window from the open Revit document. On construction it reads
 * levels, floors and rooms, classifies each room by its name, splits rooms into flats by
 * horizontal spacing, seeds default fixture counts and shows the rows grouped per flat. A checkbox
 * in each flat group's header sets IsFlatEnabled on the same row objects that the estimate button
 * later hands to ElectricalDsrCalculator, whose result opens in ElectricalResultWindow. A separate
 * button counts the modelled electrical elements by category and family type, and sums lengths in
 * metres for conduits and cable trays.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace RevitEstimate.ElectricalModule
{
    public partial class ElectricalEstimateWindow : Window
    {
        /// <summary>
        /// Only read in this file: every use is a collector query, GetElement or a parameter read,
        /// with no transaction or write.
        /// </summary>
        private Autodesk.Revit.DB.Document _doc;
        /// <summary>
        /// Keeps the grouped view that backs the room grid, so the grid's group headers stay tied
        /// to FlatHeader.
        /// </summary>
        private CollectionViewSource _roomViewSource;

        public List<ElectricalFixtureConfig> HeightsSetup { get; set; }
        /// <summary>
        /// Rows in creation order (level groups, then exterior row); the grid shows a sorted list
        /// holding the same object references, so edits made in the grid appear here too.
        /// </summary>
        public List<RoomElectricalData> RoomElectricalMatrix { get; set; }

        public ElectricalEstimateWindow(Autodesk.Revit.DB.Document doc)
        {
            // Must run before LoadElectricalDataToUI, which sets ItemsSource on controls created
            // by the XAML.
            InitializeComponent();
            _doc = doc;
            LoadElectricalDataToUI();
        }

        private void LoadElectricalDataToUI()
        {
            // 1. Load Levels for Main Distribution Board Selection
            var levels = new FilteredElementCollector(_doc)
                .OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation).ToList();
            // Levels are sorted by ascending elevation, so index 0 preselects the lowest level and
            // LastOrDefault further down is the highest.
            CmbPanelLevel.ItemsSource = levels;
            if (levels.Count > 0) CmbPanelLevel.SelectedIndex = 0;

            // 2. Initialize Fixed Heights Setup Table
            HeightsSetup = new List<ElectricalFixtureConfig>
            {
                new ElectricalFixtureConfig { FixtureName = "Light & Fan Switch Board", HeightFromFFL_MM = 1500, Description = "Fitted at 1500 mm from FFL for general convenient operation." },
                new ElectricalFixtureConfig { FixtureName = "Bedside Switch Board", HeightFromFFL_MM = 750, Description = "Fitted at 750 mm near beds for easy bedside access." },
                new ElectricalFixtureConfig { FixtureName = "General 5-Pin Sockets", HeightFromFFL_MM = 1200, Description = "Placed at 1200 mm for general appliances and TV units." },
                new ElectricalFixtureConfig { FixtureName = "Kitchen Counter Outlets", HeightFromFFL_MM = 1200, Description = "Placed at 1200 mm from FFL / above kitchen slab for mixers and grinders." },
                new ElectricalFixtureConfig { FixtureName = "Heavy Power Sockets (AC, Geyser, WM)", HeightFromFFL_MM = 2100, Description = "Fitted at 2100 mm for heavy electrical loads and AC/Geysers." },
                new ElectricalFixtureConfig { FixtureName = "Distribution Box (DB / MCB Box)", HeightFromFFL_MM = 1500, Description = "Installed at 1500 mm for easy reach while keeping safe from children." }
            };
            // The heights table is only displayed; nothing in this file reads HeightsSetup back.
            GridElectricalHeights.ItemsSource = HeightsSetup;

            // 3. Floor area per level lookup
            var allFloors = new FilteredElementCollector(_doc)
                .OfCategory(BuiltInCategory.OST_Floors).WhereElementIsNotElementType().OfType<Floor>().ToList();

            // Total floor area per level in square metres, summed over every floor hosted on that
            // level.
            var floorsLookup = new Dictionary<ElementId, double>();
            foreach (var floor in allFloors)
            {
                var levelId = floor.LevelId;
                // A floor without a computed area contributes 0 rather than being skipped.
                double areaInt = floor.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED)?.AsDouble() ?? 0;
                double areaM2 = UnitUtils.ConvertFromInternalUnits(areaInt, UnitTypeId.SquareMeters);

                if (floorsLookup.ContainsKey(levelId)) floorsLookup[levelId] += areaM2;
                else floorsLookup[levelId] = areaM2;
            }

            // 4. Extracting Rooms from Revit and Auto-Generating Electrical Matrix
            var allRooms = new FilteredElementCollector(_doc)
                .OfCategory(BuiltInCategory.OST_Rooms).WhereElementIsNotElementType().Cast<Room>()
                .Where(r => r.Area > 0).ToList();

            RoomElectricalMatrix = new List<RoomElectricalData>();

            // Rooms with zero area (unplaced or unbounded) were filtered out above, so each group
            // holds only measurable rooms of one level.
            var roomsByLevel = allRooms.GroupBy(r => r.LevelId);

            // Neither the counter nor the last X position is reset between levels, so flat numbers
            // keep rising across levels and the first room of a level is compared with the last
            // room of the previous one.
            int currentFlatCounter = 1;
            double currentFlatXZone = -999999;

            // Process real Rooms into synced rows
            foreach (var levelGroup in roomsByLevel)
            {
                var currentLevel = _doc.GetElement(levelGroup.Key) as Level;
                // A level id that does not resolve to a Level gives the name "Unassigned" and
                // elevation 0.
                string levelName = currentLevel != null ? currentLevel.Name : "Unassigned";
                double floorElev = currentLevel != null ? UnitUtils.ConvertFromInternalUnits(currentLevel.Elevation, UnitTypeId.Meters) : 0;
                // Each row gets this level-wide figure as RoomArea: the summed floor area when the
                // level has floors, else the sum of its room areas converted to square metres.
                double floorFootprintM2 = currentLevel != null && floorsLookup.ContainsKey(currentLevel.Id)
                    ? floorsLookup[currentLevel.Id] : levelGroup.Sum(r => UnitUtils.ConvertFromInternalUnits(r.Area, UnitTypeId.SquareMeters));

                // Rooms are ordered left to right by bounding-box centre X in internal units; the
                // metre conversion below does not change this order.
                var roomsInLevel = levelGroup.OrderBy(r =>
                {
                    BoundingBoxXYZ bbox = r.get_BoundingBox(null);
                    return bbox != null ? ((bbox.Min.X + bbox.Max.X) / 2.0) : 0;
                }).ToList();

                foreach (var room in roomsInLevel)
                {
                    BoundingBoxXYZ bbox = room.get_BoundingBox(null);
                    double roomX = bbox != null ? UnitUtils.ConvertFromInternalUnits((bbox.Min.X + bbox.Max.X) / 2.0, UnitTypeId.Meters) : 0;

                    // A new flat starts when a room's centre is more than 12 m from the previous
                    // room's centre, e.g. centres 1 m, 5 m, 20 m: 5 stays in the same flat (gap
                    // 4), 20 starts the next (gap 15); the -999999 sentinel skips the test for the
                    // very first room.
                    if (currentFlatXZone != -999999 && Math.Abs(roomX - currentFlatXZone) > 12.0)
                    {
                        currentFlatCounter++;
                    }
                    currentFlatXZone = roomX;

                    // Smart Zone Classification
                    string roomNameUpper = room.Name.ToLower();
                    // The name is lowercased before matching, so "Master Bedroom" sets isBed; a
                    // name can set several flags, and ZoneType picks bed, then living, then
                    // kitchen, then toilet, while SortOrder puts living first.
                    bool isBed = roomNameUpper.Contains("bed") || roomNameUpper.Contains("master");
                    bool isLiving = roomNameUpper.Contains("living") || roomNameUpper.Contains("hall") || roomNameUpper.Contains("drawing");
                    bool isKitchen = roomNameUpper.Contains("kitchen");
                    bool isToilet = roomNameUpper.Contains("toilet") || roomNameUpper.Contains("bath") || roomNameUpper.Contains("wc");
                    // Balcony or open-area rows are still added but with IsRoomActive false.
                    bool isOpenArea = roomNameUpper.Contains("balcony") || roomNameUpper.Contains("open");

                    // Toilet rows take the default counts (2 lights, 1 switch board, 1 socket); a
                    // bedroom gets 3 lights, 1 ceiling fan, 2 switch boards, 2 bedside boards, 2
                    // sockets and 1 heavy socket.
                    RoomElectricalMatrix.Add(new RoomElectricalData
                    {
                        LevelName = levelName,
                        FlatNumber = currentFlatCounter,
                        IsFlatEnabled = true,
                        RoomTag = $"{room.Name} - {room.Number}",
                        RoomName = room.Name,
                        ZoneType = isBed ? "Bed Room" : (isLiving ? "Living Room" : (isKitchen ? "Kitchen" : (isToilet ? "Toilet / Bath" : "General Room"))),
                        SortOrder = isLiving ? 1 : (isBed ? 2 : (isKitchen ? 3 : 4)),
                        IsRoomActive = !isOpenArea,
                        FloorElevation = floorElev,
                        RoomArea = floorFootprintM2,

                        LightPointQty = isLiving ? 4 : (isBed ? 3 : 2),
                        CeilingFanQty = (isLiving || isBed) ? 1 : 0,
                        WallFanQty = isKitchen ? 1 : 0,
                        LightFanSwitchBoardQty = (isLiving || isBed) ? 2 : 1,
                        BedsideSwitchBoardQty = isBed ? 2 : 0,
                        General5PinSocketQty = isLiving ? 3 : (isBed ? 2 : 1),
                        KitchenCounterSocketQty = isKitchen ? 2 : 0,
                        HeavyPowerSocketQty = (isKitchen || isBed) ? 1 : 0,
                        // Allocate DB box only in the living room of the very first flat for main board
                        DbBoxQty = (isLiving && currentFlatCounter == 1) ? 1 : 0
                    });
                }
            }

            // 5. Inject Exterior Porch / Outside Lighting row
            string roofLevel = levels.LastOrDefault()?.Name ?? "Roof / Ground Level";
            // Uses the highest level, so the exterior row sorts after all rooms of lower
            // elevation.
            double roofElev = levels.LastOrDefault() != null ? UnitUtils.ConvertFromInternalUnits(levels.LastOrDefault().Elevation, UnitTypeId.Meters) : 0;

            // One fixed exterior row joins the last flat number reached; SortOrder 99 places it
            // after every room of that flat, and RoomArea 0 keeps it out of any area figure.
            RoomElectricalMatrix.Add(new RoomElectricalData
            {
                LevelName = roofLevel,
                FlatNumber = currentFlatCounter > 0 ? currentFlatCounter : 1,
                IsFlatEnabled = true,
                RoomTag = "Outside Porch / Exterior",
                RoomName = "Outside Porch",
                ZoneType = "Exterior",
                SortOrder = 99,
                IsRoomActive = true,
                FloorElevation = roofElev,
                RoomArea = 0,

                LightPointQty = 4,
                CeilingFanQty = 1,
                WallFanQty = 0,
                LightFanSwitchBoardQty = 1,
                BedsideSwitchBoardQty = 0,
                General5PinSocketQty = 1,
                KitchenCounterSocketQty = 0,
                HeavyPowerSocketQty = 0,
                DbBoxQty = 0
            });

            // Sort by Elevation -> Flat Id -> Sort Order (Living/Bed before Kitchen)
            var orderedList = RoomElectricalMatrix.OrderBy(r => r.FloorElevation)
                                                  .ThenBy(r => r.FlatNumber)
                                                  .ThenBy(r => r.SortOrder)
                                                  .ToList();

            // Rows are grouped by FlatHeader, so the same flat number on two level names forms two
            // groups.
            _roomViewSource = new CollectionViewSource { Source = orderedList };
            _roomViewSource.GroupDescriptions.Add(new PropertyGroupDescription("FlatHeader"));
            GridRoomElectricalMatrix.ItemsSource = _roomViewSource.View;
        }

        private void FlatToggle_Click(object sender, RoutedEventArgs e)
        {
            // Fires only for the checkbox in a group header, whose DataContext is the
            // CollectionViewGroup of one flat.
            if (sender is CheckBox chk && chk.DataContext is CollectionViewGroup group)
            {
                bool state = chk.IsChecked ?? false;
                foreach (RoomElectricalData item in group.Items)
                {
                    item.IsFlatEnabled = state;
                }
                // RoomElectricalData raises no change notifications, so the grid must be refreshed
                // to show the new IsFlatEnabled values.
                GridRoomElectricalMatrix.Items.Refresh();
            }
        }

        private void BtnGenerateElectricalEstimate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                double wastageFactor = 3.0;
                // The unsorted list holds the same objects as the grid, so flat toggles and cell
                // edits made by the user are included.
                var estimateData = ElectricalDsrCalculator.GenerateEstimate(RoomElectricalMatrix, wastageFactor);

                // A null or empty result shows a warning and opens no result window.
                if (estimateData == null || estimateData.Count == 0)
                {
                    MessageBox.Show("No active rooms or electrical fixtures found to generate an estimate.", "Empty Data", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                ElectricalResultWindow resultWindow = new ElectricalResultWindow(estimateData);
                // Modal: control returns here only after the result window is closed.
                resultWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error calculating estimate: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void BtnCalculateActual_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<ActualElectricalItem> actualQuantities = new List<ActualElectricalItem>();

                // Filter elements from Electrical model categories (Conduits, Trays, Fixtures, Equipment, Devices)
                var catFilters = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_Conduit,
                    BuiltInCategory.OST_CableTray,
                    BuiltInCategory.OST_LightingFixtures,
                    BuiltInCategory.OST_ElectricalFixtures,
                    BuiltInCategory.OST_ElectricalEquipment,
                    BuiltInCategory.OST_LightingDevices,
                    BuiltInCategory.OST_FireAlarmDevices
                };

                // Collects instances across all seven electrical-related categories in one query.
                ElementMulticategoryFilter multicategoryFilter = new ElementMulticategoryFilter(catFilters);
                var electricalElements = new FilteredElementCollector(_doc)
                    .WherePasses(multicategoryFilter)
                    .WhereElementIsNotElementType()
                    .ToList();

                // Group elements by Category + Type Name
                var grouped = electricalElements.GroupBy(elem => new
                {
                    CatName = elem.Category?.Name ?? "Unknown",
                    TypeName = GetFamilyAndTypeName(elem)
                });

                // Groups are keyed by category name plus "Family - Type" text, so each distinct
                // type per category becomes one output row.
                foreach (var group in grouped)
                {
                    int count = 0;
                    double totalLength = 0;
                    // Decided by text on the category name, so "Conduits" and "Cable Trays" both
                    // match and their rows report length in metres.
                    bool isConduitOrTray = group.Key.CatName.Contains("Conduit") || group.Key.CatName.Contains("Cable Tray");

                    foreach (var elem in group)
                    {
                        // Count is kept for conduits and trays too, giving the number of segments
                        // next to their total length.
                        count++;
                        if (isConduitOrTray)
                        {
                            Autodesk.Revit.DB.Parameter lengthParam = elem.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH);
                            // Segments without a length value still count but add no length; e.g.
                            // three 10 ft conduit segments give 3 × 3.048 = 9.144 m.
                            if (lengthParam != null && lengthParam.HasValue)
                            {
                                // BuiltInParameter.CURVE_ELEM_LENGTH is Internal Length Unit (Feet)
                                totalLength += UnitUtils.ConvertFromInternalUnits(lengthParam.AsDouble(), UnitTypeId.Meters);
                            }
                        }
                    }

                    // Non-linear categories report TotalLengthMeter 0 with unit "Nos"; the element
                    // count is their quantity.
                    actualQuantities.Add(new ActualElectricalItem
                    {
                        Category = group.Key.CatName,
                        FamilyAndType = group.Key.TypeName,
                        Count = count,
                        TotalLengthMeter = isConduitOrTray ? totalLength : 0,
                        Unit = isConduitOrTray ? "Metre" : "Nos"
                    });
                }

                // Sorted by category, then family and type, so each category's types appear
                // together.
                GridActualQuantities.ItemsSource = actualQuantities.OrderBy(x => x.Category).ThenBy(x => x.FamilyAndType).ToList();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error extracting actual quantities: " + ex.Message, "Processing Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private string GetFamilyAndTypeName(Autodesk.Revit.DB.Element elem)
        {
            // Falls back to the element's own name when its type id does not resolve to an
            // ElementType.
            ElementType symbol = _doc.GetElement(elem.GetTypeId()) as ElementType;
            if (symbol != null)
            {
                return symbol.FamilyName + " - " + symbol.Name;
            }
            return elem.Name;
        }
    }

    // --- Configuration Models ---
    public class ElectricalFixtureConfig
    {
        public string FixtureName { get; set; }
        public double HeightFromFFL_MM { get; set; }
        public string Description { get; set; }
    }

    public class RoomElectricalData
    {
        public string LevelName { get; set; }
        public int FlatNumber { get; set; }
        /// <summary>
        /// Group key for the room grid, e.g. FlatNumber 2 on "Level 1" gives "Flat - 2 (Level 1)".
        /// </summary>
        public string FlatHeader => $"Flat - {FlatNumber} ({LevelName})";
        public string RoomTag { get; set; }
        public string RoomName { get; set; }
        public string ZoneType { get; set; }
        public int SortOrder { get; set; }
        public bool IsRoomActive { get; set; }
        public double FloorElevation { get; set; }
        public double RoomArea { get; set; }
        /// <summary>
        /// Defaults to enabled; only the flat group header checkbox changes it in this file.
        /// </summary>
        public bool IsFlatEnabled { get; set; } = true;

        // Dynamic DSR fixture counts per room
        public int LightPointQty { get; set; }
        public int CeilingFanQty { get; set; }
        public int WallFanQty { get; set; }
        public int LightFanSwitchBoardQty { get; set; }
        public int BedsideSwitchBoardQty { get; set; }
        public int General5PinSocketQty { get; set; }
        public int KitchenCounterSocketQty { get; set; }
        public int HeavyPowerSocketQty { get; set; }
        public int DbBoxQty { get; set; }
    }

    // --- Output BOQ Models for DataGrid ---
    public class ElectricalDsrItem
    {
        public string CategoryGroup { get; set; }
        public string SrNo { get; set; }
        public string DsrCode { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public double Qty { get; set; }
        public double Rate { get; set; }
        /// <summary>
        /// Computed on every read, so edits to Qty or Rate change Amount without a stored total.
        /// </summary>
        public double Amount => Qty * Rate;
        public string Remark { get; set; }
    }

    // --- Actual Extracted Model Models ---
    public class ActualElectricalItem
    {
        public string Category { get; set; }
        public string FamilyAndType { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// Filled only for conduits and cable trays; every other row keeps 0.
        /// </summary>
        public double TotalLengthMeter { get; set; }
        public string Unit { get; set; }
    }
}

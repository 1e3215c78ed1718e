/*
 * Backs an Excel task pane that edits the settings of a map shape that is already on the sheet.
 * Initialize takes the first shape of the current selection and checks it carries the map shape
 * name. It then loads the saved gradient, ranges, label, legend and outline settings into backing
 * fields and raises one change notification per property, so bindings refresh without the setters
 * redrawing anything. After that, while SmoothUpdate is true, most setters rebuild the map at once
 * from GetMapSettings; otherwise changes wait for UpdateCommand. Range edits re-read the settings
 * group from the shape, write the change into it and redraw from that group.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.Helpers;
using PowerUser.Model.Maps;
using PowerUser.ViewModels.Interfaces;
using PowerUser.ViewModels.Interfaces.Colors;
using PowerUser.ViewModels.Library.Maps;
using ZalbeVik.Model;
using ZalbeVik.Model.Helpers;
using PuCommon.ViewModels.Common;
using PuCommon.Model;
using PuCommon.Model.Helpers;
using PuCommon.Model.Interfaces;
using PuCommon.Model.Notifications;
using PuCommon.Model.Resources;
using PuCommon.Properties;
using PuCommon.Views.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;

namespace ZalbeVik.ViewModels.Maps
{
    /// <summary>
    /// This ViewModel is used when a MapHelper shape is selected in order to edit its settings
    /// </summary>
    public class TaskPaneMapsViewModel : MainViewModel, IButtonColorPalette, IButtonColorPalette2, ISupportHelpButton
    {
        #region Properties

        /// <summary>
        /// The map shape being edited, set only in Initialize and passed to every map and title
        /// update call here; it stays null until Initialize finds a selected shape.
        /// </summary>
        private OfficeShape _officeShape;

        private bool _isTaskPaneInitialized;
        public bool IsTaskPaneInitialized
        {
            get => _isTaskPaneInitialized;
            set => SetProperty(() => IsTaskPaneInitialized, ref _isTaskPaneInitialized, value);
        }

        /// <summary>
        /// Read from PuMapHelper on every access. When true, the setters below redraw the map on
        /// each change and range edits call UpdateMap; when false, setters only store values and
        /// range edits redraw through UpdateMapShape with the group read from the shape.
        /// </summary>
        public bool SmoothUpdate => PuMapHelper.SmoothUpdate;

        /// <summary>
        /// The title of the map
        /// </summary>
        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                SetProperty(() => Title, ref _title, value);

                // Only the title text is rewritten here, not the whole map, so a title edit does
                // not rebuild the other map parts.
                if (SmoothUpdate)
                {
                    PuMapHelper.UpdateMapTitle(_officeShape, value);
                }
            }
        }

        /// <summary>
        /// Indicates if the map should be generated with a Gradient appearance
        /// </summary>
        private bool _isGradientChecked = true;
        public bool IsGradientChecked
        {
            get => _isGradientChecked;
            set
            {
                SetProperty(() => IsGradientChecked, ref _isGradientChecked, value);

                // Skips the map call in the designer, where there is no shape or Excel selection
                // to update.
                if (IsInDesignMode)
                {
                    return;
                }

                if (SmoothUpdate)
                {
                    // Both appearance flags go to GetMapSettings as they stand; this setter does
                    // not clear IsRangesChecked, so any exclusivity between the two comes from the
                    // view.
                    MapHelper.Instance.UpdateMap(_officeShape, GetMapSettings());
                }
            }
        }

        /// <summary>
        /// Indicates if the map should be generated with a Ranges appearance
        /// </summary>
        private bool _isRangesChecked;
        public bool IsRangesChecked
        {
            get => _isRangesChecked;
            set
            {
                // Set directly to true only by Initialize when the saved group uses range
                // coloring; otherwise it changes only through binding.
                SetProperty(() => IsRangesChecked, ref _isRangesChecked, value);

                if (IsInDesignMode)
                {
                    return;
                }

                if (SmoothUpdate)
                {
                    MapHelper.Instance.UpdateMap(_officeShape, GetMapSettings());
                }
            }
        }

        public System.Windows.Media.ImageSource GradientImage => ResourcesManager.GetImageSource("Gradient.png");

        public System.Windows.Media.ImageSource RangesImage => ResourcesManager.GetImageSource("Ranges.png");

        public System.Windows.Media.ImageSource EqualizeRangesImage => ResourcesManager.GetImageSource("equalize_ranges.png");

        /// <summary>
        /// A list of range settings when the user has chosen a Ranges appearance for the map
        /// </summary>
        private ObservableCollection<RangeSettingsViewModel> _rangesSettings;
        public ObservableCollection<RangeSettingsViewModel> RangesSettings
        {
            get => _rangesSettings;
            set => SetProperty(() => RangesSettings, ref _rangesSettings, value);
        }

        /// <summary>
        /// The main color of the map when a Gradient appearance has been chosen by the user
        /// </summary>
        private string _newHexaColor;
        public string NewHexaColor
        {
            get => _newHexaColor;
            set
            {
                // Holds a hexadecimal color string; GetMapSettings wraps it in a PuColor on every
                // redraw, so the string must be in the form PuColor accepts.
                SetProperty(() => NewHexaColor, ref _newHexaColor, value);

                if (SmoothUpdate)
                {
                    MapHelper.Instance.UpdateMap(_officeShape, GetMapSettings());
                }
            }
        }

        /// <summary>
        /// The outline color
        /// </summary>
        private string _newHexaColor2;
        public string NewHexaColor2
        {
            get => _newHexaColor2;
            set
            {
                SetProperty(() => NewHexaColor2, ref _newHexaColor2, value);

                if (SmoothUpdate)
                {
                    MapHelper.Instance.UpdateMap(_officeShape, GetMapSettings());
                }
            }
        }

        /// <summary>
        /// Indicates if we show the area names in the map
        /// </summary>
        private bool _showAreaNames;
        public bool ShowAreaNames
        {
            get => _showAreaNames;
            set
            {
                // Runs the rule only when the stored value changes. With legend shapes present,
                // values cannot be shown without area names: turning names off also turns values
                // off. For example, names on and values on with a legend, then names set off:
                // ShowValues becomes false and its own setter redraws, then this setter redraws
                // again, so one click gives two updates.
                if (SetProperty(() => ShowAreaNames, ref _showAreaNames, value))
                {
                    if (!value && ShowValues && MapHelper.Instance.HasLegendShapes())
                    {
                        ShowValues = false;
                    }
                }

                // Sits outside the change check, so setting the same value again still redraws the
                // map when SmoothUpdate is on.
                if (SmoothUpdate)
                {
                    MapHelper.Instance.UpdateMap(_officeShape, GetMapSettings());
                }
            }
        }

        /// <summary>
        /// Indicates if we show the cities in the map
        /// </summary>
        private bool _showCities;
        public bool ShowCities
        {
            get => _showCities;
            set
            {
                SetProperty(() => ShowCities, ref _showCities, value);

                if (SmoothUpdate)
                {
                    MapHelper.Instance.UpdateMap(_officeShape, GetMapSettings());
                }
            }
        }

        /// <summary>
        /// Indicate if we show the values in the map
        /// </summary>
        private bool _showValues;
        public bool ShowValues
        {
            get => _showValues;
            set
            {
                if (SetProperty(() => ShowValues, ref _showValues, value))
                { 
                    // Mirror of the ShowAreaNames rule: with legend shapes present, turning values
                    // on also turns area names on. The inner ShowAreaNames call does not loop
                    // back, because its rule only acts when names go off.
                    if (value && !ShowAreaNames && MapHelper.Instance.HasLegendShapes())
                    {
                        ShowAreaNames = true;
                    }
                }

                if (SmoothUpdate)
                {
                    MapHelper.Instance.UpdateMap(_officeShape, GetMapSettings());
                }
            }
        }

        /// <summary>
        /// Indicates if the map is currently showing area names
        /// </summary>
        private bool _isMapWithAreaNames;
        /// <summary>
        /// Describes what the shape was built with, read from the shape in Initialize. It decides
        /// whether ShowAreaNames is loaded from the shape or keeps its current value.
        /// </summary>
        public bool IsMapWithAreaNames
        {
            get => _isMapWithAreaNames;
            set => SetProperty(() => IsMapWithAreaNames, ref _isMapWithAreaNames, value);
        }

        /// <summary>
        /// Indicates if the map is currently showing cities
        /// </summary>
        private bool _isMapWithCity;
        /// <summary>
        /// Set from the shape in Initialize; when false, ShowCities is not read from the shape.
        /// </summary>
        public bool IsMapWithCity
        {
            get => _isMapWithCity;
            set => SetProperty(() => IsMapWithCity, ref _isMapWithCity, value);
        }

        /// <summary>
        /// Indicates if the map is currently showing values
        /// </summary>
        private bool _isMapWithValues;
        /// <summary>
        /// Set from the shape in Initialize; when false, ShowValues is not read from the shape.
        /// </summary>
        public bool IsMapWithValues
        {
            get => _isMapWithValues;
            set => SetProperty(() => IsMapWithValues, ref _isMapWithValues, value);
        }

        /// <summary>
        /// Indicates if the map has a label on it (either a value or a name or a city)
        /// </summary>
        public bool MapHasLabel => IsMapWithAreaNames || IsMapWithCity || IsMapWithValues;

        /// <summary>
        /// Indicate that the color legend is shown
        /// </summary>
        private bool _showColorLegend = true;
        public bool ShowColorLegend
        {
            get => _showColorLegend;
            set
            {
                SetProperty(() => ShowColorLegend, ref _showColorLegend, value);

                if (SmoothUpdate)
                {
                    MapHelper.Instance.UpdateMap(_officeShape, GetMapSettings());
                }
            }
        }

        /// <summary>
        /// True only with three or more ranges. For example, two ranges give false and three give
        /// true.
        /// </summary>
        public bool CanRemoveRangeSettings => RangesSettings != null && RangesSettings.Count > 2;

        /// <summary>
        /// True below ten ranges, the same ceiling that AddRangeSettings enforces. For example,
        /// nine ranges give true and ten give false.
        /// </summary>
        public bool CanAddMoreRangeSettings => RangesSettings != null && RangesSettings.Count < 10;

        #endregion Properties

        #region Commands and events

        /// <summary>
        /// Passed into every range row view model by GetRangesSettings so a row can report its own
        /// edits; RangeSettingsViewModelChanged is subscribed in InitializeRangesSettings.
        /// </summary>
        public event EventHandler<RangeSettingsViewModel> OnRangeSettingsViewModelChanged;


        /// <summary>
        /// Command that open the help content about MapHelper
        /// </summary>
        public ICommand HelpCommand => _helpCommand ?? (_helpCommand = new CustomRelayCommand(() =>
        {
            // Opens the help article with the system's default handler for the address.
            Process.Start("https://help.example/support/solutions/articles/80001021388-library-data-maps");
        }));
        private CustomRelayCommand _helpCommand;

        /// <summary>
        /// The user has clicked on the update button
        /// </summary>
        public ICommand UpdateCommand => _updateCommand ?? (_updateCommand = new CustomRelayCommand(UpdateMap));
        /// <summary>
        /// The full apply path. It works whatever SmoothUpdate is and is the only way changes reach
        /// the map when live updates are off.
        /// </summary>
        private CustomRelayCommand _updateCommand;

        /// <summary>
        /// The user has clicked on NewColorCommand button
        /// </summary>
        public ICommand NewColorCommand => _newColorCommand ?? (_newColorCommand = new CustomRelayCommand(
            () =>
            {
                // A null result means no color was picked, and the current color stays. Setting
                // the property rather than the field lets a live update redraw the map.
                var color = OfficeGlobals.Instance.ColorHelper.GetCurrentColor(true);
                if (color != null)
                {
                    NewHexaColor = ColorHelper.GetHexadecimal(color.Color);
                }
            }));
        private CustomRelayCommand _newColorCommand;

        /// <summary>
        /// The user has clicked on NewColorCommand button
        /// </summary>
        public ICommand NewColorCommand2 => _newColorCommand2 ?? (_newColorCommand2 = new CustomRelayCommand(() =>
        {
            // Same flow as NewColorCommand, but it sets the outline color.
            var color = OfficeGlobals.Instance.ColorHelper.GetCurrentColor(true);
            if (color != null)
            {
                NewHexaColor2 = ColorHelper.GetHexadecimal(color.Color);
            }
        }));
        private CustomRelayCommand _newColorCommand2;

        /// <summary>
        /// Command for SaveTitleCommand button 
        /// </summary> 
        public ICommand SaveTitleCommand => _saveTitleCommand ?? (_saveTitleCommand = new CustomRelayCommand(UpdateTitle));
        /// <summary>
        /// Writes the current title to the shape even when SmoothUpdate is off.
        /// </summary>
        private CustomRelayCommand _saveTitleCommand;

        /// <summary>
        /// Command for AddRangeSettingsCommand button 
        /// </summary> 
        public ICommand AddRangeSettingsCommand => _addRangeSettingsCommand ?? (_addRangeSettingsCommand = new CustomRelayCommand(AddRangeSettings));
        private CustomRelayCommand _addRangeSettingsCommand;

        /// <summary>
        /// Command for RemoveRangeSettingsCommand button 
        /// </summary> 
        public ICommand RemoveRangeSettingsCommand => _removeRangeSettingsCommand ?? (_removeRangeSettingsCommand = new CustomRelayCommand<RangeSettingsViewModel>(RemoveRangeSettings));
        /// <summary>
        /// The command parameter is the row to remove; its RangeSettingsIndex locates the entry in
        /// the saved group.
        /// </summary>
        private CustomRelayCommand<RangeSettingsViewModel> _removeRangeSettingsCommand;


        /// <summary>
        /// Command for EqualizeRanges button 
        /// </summary> 
        public ICommand EqualizeRangesCommand => _equalizeRangesCommand ?? (_equalizeRangesCommand = new CustomRelayCommand(EqualizeRanges));
        private CustomRelayCommand _equalizeRangesCommand;

        #endregion Commands and events

        #region Methods

        /// <summary>
        /// Returns early and leaves the view model unchanged when there is no shape selection. The
        /// order matters: the shape must be resolved and checked before any settings are read from
        /// it.
        /// </summary>
        internal void Initialize()
        {
            if (IsInDesignMode)
            {
                return;
            }

            // The selection is late-bound; the as cast gives null when the selection has no shape
            // range, for example when cells are selected.
            var selection = ConstantsExcel.Instance.Application.Selection;
            var sr = selection.ShapeRange as ShapeRange;
            if (sr == null)
            {
                // this happens when the successive selection happen too quickly and the selection is flushed
                LogHelper.Warning("Could not edit the map, the selected shape is null.");
                return;
            }

            // Only the first shape of the selection is used, even when several shapes are
            // selected.
            foreach (Shape shape in sr)
            {
                _officeShape = new ExcelShape(shape);
                break;
            }

            if (_officeShape == null)
            {
                LogHelper.Warning("Could not edit the map, the selected shape is null.");
                return;
            }

            // Only a shape named with the map shape name is accepted; any other shape ends loading
            // with a warning.
            if (_officeShape.Name != PuMapHelper.MAP_SHAPE_NAME)
            {
                LogHelper.Warning("Could not edit the map with the shape " + _officeShape.Name + ".");
                return;
            }

            // The settings group saved with the shape; the range, gradient, legend and coloring
            // mode are all read from it.
            var mapsGroup = PuMapHelper.InitializeMapsGroup(_officeShape);

            // load the gradient settings from the saved settings
            InitializeGradient(mapsGroup);

            // load the ranges settings from the saved settings
            InitializeRangesSettings(mapsGroup);

            // we need to look for what was the original chosen settings, Gradient or Ranges
            if (mapsGroup.IsGrandientColor)
            {
                // Backing fields are written instead of properties so that loading does not
                // trigger map redraws through the setters.
                _isGradientChecked = true;
            }
            else if (mapsGroup.IsRangesColor)
            {
                _isGradientChecked = false;
                _isRangesChecked = true;
            }
            else
            {
                // Falls back to a gradient in the theme's first accent color, replacing the color
                // InitializeGradient just loaded.
                LogHelper.Warning("We were not able to determine if the user was using a Gradient or a Ranges map coloring. We will use the default settings.");
                _isGradientChecked = true;
                _newHexaColor = ConstantsExcel.Instance.ColorHelper.ThemeColorAccent1.HexaColor;
            }

            _title = PuMapHelper.GetTitle(_officeShape);

            // When the shape has no area names, ShowAreaNames keeps its current value instead of
            // reading one from the shape. The same applies to values and cities below.
            IsMapWithAreaNames = PuMapHelper.IsMapWithAreaNames(_officeShape);
            if (IsMapWithAreaNames)
            {
                _showAreaNames = PuMapHelper.GetShowAreaNames(_officeShape);
            }

            IsMapWithValues = PuMapHelper.IsMapWithValues(_officeShape);
            if (IsMapWithValues)
            {
                _showValues = PuMapHelper.GetShowValues(_officeShape);
            }

            IsMapWithCity = PuMapHelper.IsMapWithCity(_officeShape);
            if (IsMapWithCity)
            {
                _showCities = PuMapHelper.GetShowCities(_officeShape);
            }

            _showColorLegend = PuMapHelper.GetShowColorLegend(_officeShape, mapsGroup);

            _newHexaColor2 = PuMapHelper.GetOutlineColor(_officeShape);

            // All notifications are raised after every field is set, so the view reads a complete
            // state. MapHasLabel is raised because it is computed from the three IsMapWith flags.
            RaisePropertyChangedMvvmLight("IsGradientChecked");
            RaisePropertyChangedMvvmLight("IsRangesChecked");
            RaisePropertyChangedMvvmLight("NewHexaColor");
            RaisePropertyChangedMvvmLight("NewHexaColor2");
            RaisePropertyChangedMvvmLight("Title");
            RaisePropertyChangedMvvmLight("ShowAreaNames");
            RaisePropertyChangedMvvmLight("ShowValues");
            RaisePropertyChangedMvvmLight("ShowCities");
            RaisePropertyChangedMvvmLight("ShowColorLegend");
            RaisePropertyChangedMvvmLight("MapHasLabel");
        }

        /// <summary>
        /// Copies the saved gradient color into the backing field without redrawing.
        /// </summary>
        private void InitializeGradient(MapsGroup mapsGroup)
        {
            _newHexaColor = mapsGroup.GradientColor;
        }

        private void InitializeRangesSettings(MapsGroup mapsGroup)
        {
            // Must run before the next call: the event's delegate is passed by value, so
            // subscribing afterwards would hand the row view models a delegate without this
            // handler.
            OnRangeSettingsViewModelChanged += RangeSettingsViewModelChanged;

            var rangeSettingsVMs = MapHelper.Instance.GetRangesSettings(mapsGroup, OnRangeSettingsViewModelChanged, IsInDesignMode);

            // Set through the property so the bound list is replaced and notifies the view.
            RangesSettings = new ObservableCollection<RangeSettingsViewModel>(rangeSettingsVMs);

            RaisePropertyChangedMvvmLight("CanAddMoreRangeSettings");
        }

        /// <summary>
        /// Re-reads the group from the shape on each edit and copies the edited row's four values
        /// into the entry at its RangeSettingsIndex. It then lets every row refresh itself against
        /// the whole updated list and redraws the map. The index must be within the saved list.
        /// </summary>
        private void RangeSettingsViewModelChanged(object sender, RangeSettingsViewModel rsvm)
        {
            var mapsGroup = PuMapHelper.InitializeMapsGroup(_officeShape);
            if (mapsGroup.RangesSettings == null || mapsGroup.RangesSettings.Count <= 0)
            {
                return;
            }

            // update the current map, this will ensure we do not have a situation where the global variables are mapping to a different map than the one we meant to update
            mapsGroup.RangesSettings[rsvm.RangeSettingsIndex].ComparisonValue = rsvm.ComparisonValue;
            mapsGroup.RangesSettings[rsvm.RangeSettingsIndex].RangeOperator = rsvm.RangeOperator;
            mapsGroup.RangesSettings[rsvm.RangeSettingsIndex].RangeColorHexa = rsvm.NewHexaColor;
            mapsGroup.RangesSettings[rsvm.RangeSettingsIndex].RangeComparison = rsvm.RangeComparison;

            // Indexes the saved list by the view model position, so both lists must have the same
            // length and order.
            for (var i = 0; i < RangesSettings.Count; i++)
            {
                var rangeSettingsVM = RangesSettings[i];
                rangeSettingsVM.UpdateWhenValueIs(mapsGroup.RangesSettings, i);
            }

            var ms = GetMapSettings();

            if (SmoothUpdate)
            {
                MapHelper.Instance.UpdateMap(_officeShape, ms);
            }
            else
            {
                // Without smooth updates, the shape is redrawn from the edited group read here.
                MapHelper.Instance.UpdateMapShape(_officeShape, ms, mapsGroup);
            }
        }

        /// <summary>
        /// Adds one range to the saved group and rebuilds all rows from it, so every row gets a
        /// fresh index.
        /// </summary>
        private void AddRangeSettings()
        {
            var mapsGroup = PuMapHelper.InitializeMapsGroup(_officeShape);
            if (mapsGroup.RangesSettings == null || mapsGroup.RangesSettings.Count <= 0)
            {
                return;
            }

            // no more than 10
            if (mapsGroup.RangesSettings.Count >= 10)
            {
                return;
            }

            // create new range settings
            var rangeSettings = MapHelper.Instance.CreateRangeSettings(mapsGroup, false, IsInDesignMode);
            mapsGroup.RangesSettings.Add(rangeSettings);

            var rangeSettingsVMs = MapHelper.Instance.GetRangesSettings(mapsGroup, OnRangeSettingsViewModelChanged, false);

            RangesSettings = new ObservableCollection<RangeSettingsViewModel>(rangeSettingsVMs);

            var ms = GetMapSettings();

            if (SmoothUpdate)
            {
                MapHelper.Instance.UpdateMap(_officeShape, ms);
            }
            else
            {
                MapHelper.Instance.UpdateMapShape(_officeShape, ms, mapsGroup);
            }

            RaisePropertyChangedMvvmLight("CanAddMoreRangeSettings");
        }

        private void RemoveRangeSettings(RangeSettingsViewModel rangeSettingsViewModel)
        {
            var mapsGroup = PuMapHelper.InitializeMapsGroup(_officeShape);
            // Guards on the saved list, not on CanRemoveRangeSettings. For example, two saved
            // ranges pass the check and drop to one.
            if (mapsGroup.RangesSettings == null || mapsGroup.RangesSettings.Count < 2)
            {
                return;
            }

            // Removing by the row's saved index shifts later entries down; rebuilding the rows
            // just after renumbers them.
            mapsGroup.RangesSettings.RemoveAt(rangeSettingsViewModel.RangeSettingsIndex);

            var rangeSettingsVMs = MapHelper.Instance.GetRangesSettings(mapsGroup, OnRangeSettingsViewModelChanged, false);

            RangesSettings = new ObservableCollection<RangeSettingsViewModel>(rangeSettingsVMs);

            var ms = GetMapSettings();

            if (SmoothUpdate)
            {
                MapHelper.Instance.UpdateMap(_officeShape, ms);
            }
            else
            {
                MapHelper.Instance.UpdateMapShape(_officeShape, ms, mapsGroup);
            }

            RaisePropertyChangedMvvmLight("CanAddMoreRangeSettings");
        }

        /// <summary>
        /// Keeps the first comparison value v0 and spaces the others evenly down to zero: value i =
        /// v0 - v0*i/(n-1). For example, v0 = 100 with five ranges gives 100, 75, 50, 25 and 0.
        /// With one or zero ranges the loop does not run, so there is no division by zero. This
        /// method itself calls no map update.
        /// </summary>
        private void EqualizeRanges()
        {
            var rangesSettings = RangesSettings.ToList();
            for (int i = 1; i < rangesSettings.Count; i++)
            {
                var rangeSettings = rangesSettings[i];
                rangeSettings.ComparisonValue = rangesSettings[0].ComparisonValue - (rangesSettings[0].ComparisonValue * i) / (rangesSettings.Count - 1);
            }
            // Replacing the collection makes the bound list re-read the changed values.
            RangesSettings = new ObservableCollection<RangeSettingsViewModel>(rangesSettings);
        }

        /// <summary>
        /// Applies everything at once: title first, then the full settings. Any exception is logged
        /// instead of reaching the command caller.
        /// </summary>
        private void UpdateMap()
        {
            try
            {
                // check the map was inserted with a recent version of ZaltaVan
                var mapsGroup = PuMapHelper.InitializeMapsGroup(_officeShape);
                // A null RangeName means the group has no source range name to refresh from. The
                // user gets an error notification, and the map is left untouched.
                if (mapsGroup.RangeName == null)
                {
                    var text = Translations.NOTIFICATION_TEXT_THIS_MAP_WAS_INSERTED_WITH_AN_OLDER_VERSION_OF_ZALTAVAN_AND_CANNOT_BE_DYNAMICALLY_REFRESHED_RE_INSERT_IT_WITH_YOUR_CURRENT_VERSION_TO_ENABLE_THE_REFRESH;
                    var title = Translations.NOTIFICATION_TITLE_THIS_MAP_WAS_INSERTED_WITH_AN_OLDER_VERSION_OF_ZALTAVAN_AND_CANNOT_BE_DYNAMICALLY_REFRESHED_RE_INSERT_IT_WITH_YOUR_CURRENT_VERSION_TO_ENABLE_THE_REFRESH;
                    NotificationManager.AddNotification(new PuCommon.Model.Notifications.Notification(text, title, PuCommon.Model.Enums.NotificationType.Error, 7));
                    return;
                }

                // The title is written separately because the map settings built below have no
                // title.
                UpdateTitle();

                var ms = GetMapSettings();
                MapHelper.Instance.UpdateMap(_officeShape, ms);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        /// <summary>
        /// Builds a snapshot of the whole pane state for each redraw. Colors are rebuilt from their
        /// hex strings and the range rows are copied into a new list, so later row edits do not
        /// change a snapshot already sent.
        /// </summary>
        private MapSettings GetMapSettings()
        {
            var ms = PuMapHelper.GetMapSettings(ShowAreaNames, ShowCities, ShowValues, ShowColorLegend, new PuColor(NewHexaColor2), IsGradientChecked, IsRangesChecked, new PuColor(NewHexaColor), RangesSettings.ToList());
            return ms;
        }

        /// <summary>
        /// Writes the bound title to the shape through the same helper the Title setter uses.
        /// </summary>
        private void UpdateTitle()
        {
            PuMapHelper.UpdateMapTitle(_officeShape, Title);
        }

        #endregion Methods
    }
}

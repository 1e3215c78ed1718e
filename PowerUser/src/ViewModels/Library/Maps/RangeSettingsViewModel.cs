/*
 * Shows and edits one colour range of a map: a threshold, its operator, whether it is compared as
 * a value or a percentage, and a colour. The constructor fills the fields from a RangeSettings,
 * and each later change that SetProperty accepts is reported through the handler. ToRangeSettings
 * turns the edits back into a model. UpdateWhenValueIs builds the text for this range from the
 * whole list, so it needs the ranges in order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PowerUser.Model.Helpers;
using PowerUser.Model.Maps;
using PowerUser.ViewModels.Interfaces.Colors;
using PuCommon.ViewModels.Common;
using PuCommon.Views.Helpers;

namespace PowerUser.ViewModels.Library.Maps
{
    /// <summary>
    /// One colour range of a map in the maps pane; each change is handed to the pane through the
    /// event it was made with.
    /// </summary>
    public class RangeSettingsViewModel : MainViewModel, IButtonColorPalette
    {
        /// <summary>
        /// Called with this view model as both sender and argument; may be null, and then changes
        /// are not reported.
        /// </summary>
        private readonly EventHandler<RangeSettingsViewModel> _onChanged;

        public int RangeSettingsIndex { get; }

        /// <summary>
        /// The backing fields are set directly, so building the view model raises no property
        /// change and does not call the handler.
        /// </summary>
        public RangeSettingsViewModel(RangeSettings rangeSettings, int index, EventHandler<RangeSettingsViewModel> onChanged)
        {
            RangeSettingsIndex = index;
            _comparisonValue = rangeSettings.ComparisonValue;
            _rangeOperator = rangeSettings.RangeOperator;
            _newHexaColor = rangeSettings.RangeColorHexa;
            _rangeComparison = rangeSettings.RangeComparison;
            _onChanged = onChanged;
        }

        private double _comparisonValue;
        public double ComparisonValue
        {
            get => _comparisonValue;
            // The handler runs only when SetProperty reports a change, so setting the same value
            // again reports nothing.
            set { if (SetProperty(() => ComparisonValue, ref _comparisonValue, value)) Changed(); }
        }

        private RangeOperator _rangeOperator;
        public RangeOperator RangeOperator
        {
            get => _rangeOperator;
            set { if (SetProperty(() => RangeOperator, ref _rangeOperator, value)) Changed(); }
        }

        private RangeComparison _rangeComparison;
        public RangeComparison RangeComparison
        {
            get => _rangeComparison;
            set { if (SetProperty(() => RangeComparison, ref _rangeComparison, value)) Changed(); }
        }

        private string _newHexaColor;
        public string NewHexaColor
        {
            get => _newHexaColor;
            set { if (SetProperty(() => NewHexaColor, ref _newHexaColor, value)) Changed(); }
        }

        private ICommand _newColorCommand;
        public ICommand NewColorCommand => _newColorCommand ?? (_newColorCommand = new CustomRelayCommand(() =>
        {
            // A null colour, as when no colour is picked, leaves the current colour as it is.
            var color = OfficeGlobals.Instance.ColorHelper.GetCurrentColor(true);
            if (color != null)
                NewHexaColor = color.HexaColor;
        }));

        /// <summary>
        /// The values this range takes, up to the threshold of the range before it.
        /// </summary>
        private string _whenValueIs;
        public string WhenValueIs
        {
            get => _whenValueIs;
            // Unlike the other properties, this text is derived, so setting it does not call the
            // handler.
            set => SetProperty(() => WhenValueIs, ref _whenValueIs, value);
        }

        /// <summary>
        /// For example, with a previous range "&gt; 80" and this range "&gt;= 50" as percentages at
        /// index 1, the text is "&gt;= 50% and &lt;= 80%". At index 0 there is no upper bound. Both
        /// bounds take this range's unit.
        /// </summary>
        public void UpdateWhenValueIs(List<RangeSettings> rangesSettings, int index)
        {
            var range = rangesSettings[index];
            var unit = range.RangeComparison == RangeComparison.Percentage ? "%" : string.Empty;
            var text = (range.RangeOperator == RangeOperator.GreaterThan ? "> " : ">= ") + range.ComparisonValue + unit;
            if (index > 0)
                text += " and <" + (rangesSettings[index - 1].RangeOperator == RangeOperator.GreaterThan ? "= " : " ") + rangesSettings[index - 1].ComparisonValue + unit;
            WhenValueIs = text;
        }

        public RangeSettings ToRangeSettings()
        {
            // Neither the index nor the WhenValueIs text is kept in the model.
            return new RangeSettings { ComparisonValue = ComparisonValue, RangeOperator = RangeOperator, RangeColorHexa = NewHexaColor, RangeComparison = RangeComparison };
        }

        private void Changed()
        {
            _onChanged?.Invoke(this, this);
        }
    }
}

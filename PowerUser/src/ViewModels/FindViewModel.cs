using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PowerUser.Model.CustomUI;
using PowerUser.Model.CustomUI.Artefacts.Ribbon;
using PowerUser.Model.CustomUI.Artefacts.Ribbon.Controls;
using PowerUser.Model.Helpers;
using PuCommon.ViewModels.Common;
using PuCommon.Views.Helpers;

namespace PowerUser.ViewModels
{
    /// <summary>
    /// Finds the ribbon's features by their label, screentip or supertip, and runs the one chosen.
    /// </summary>
    public abstract class FindViewModel : MainViewModel
    {
        private List<ControlBase> _controls = new List<ControlBase>();

        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set => SetProperty(() => SearchText, ref _searchText, value);
        }

        private ObservableCollection<FindResult> _results = new ObservableCollection<FindResult>();
        public ObservableCollection<FindResult> Results
        {
            get => _results;
            set => SetProperty(() => Results, ref _results, value);
        }

        private ActionManager _actionManager;

        private ICommand _executeCommand;
        public ICommand ExecuteCommand => _executeCommand ?? (_executeCommand = new CustomRelayCommand<FindResult>(result =>
        {
            Close?.Invoke();
            Run(result.Control);
        }, result => result != null));

        /// <summary>
        /// Loads the application's ribbon controls; its action manager runs the one chosen.
        /// </summary>
        public void Initialize()
        {
            var application = OfficeGlobals.Instance.PuOfficeApplication;
            Initialize(application.RibbonConstants, application.ActionManager);
        }

        /// <summary>
        /// Loads the ribbon's clickable controls (those with an onAction), once per control.
        /// </summary>
        public void Initialize(RibbonConstants ribbonConstants, ActionManager actionManager)
        {
            _actionManager = actionManager;
            _controls = ribbonConstants.Dicts
                .SelectMany(d => d.Values)
                .Where(c => c.OnAction != null && !IsADuplicate(c))
                .ToList();
        }

        /// <summary>
        /// Runs the control as the ribbon runs its click; a toggle button turns to the other state.
        /// </summary>
        private void Run(ControlBase control)
        {
            if (control is RibbonToggleButton)
                _actionManager.OnToggleButtonClicked(control.Id, !_actionManager.IsPressed(control.Id));
            else
                _actionManager.OnButtonClick(control.Id);
        }

        public void Find()
        {
            var text = SearchText?.Trim();
            Results = new ObservableCollection<FindResult>(string.IsNullOrEmpty(text)
                ? Enumerable.Empty<FindResult>()
                : _controls.Where(c => Matches(c.GetLabel, text) || Matches(c.GetScreentip, text) || Matches(c.GetSupertip, text))
                    .Select(c => new FindResult(c.GetLabel?.Invoke() ?? c.Id, c)));
        }

        private static bool Matches(Func<string> getText, string text)
        {
            return getText?.Invoke()?.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// The free-version clones repeat a feature that is listed already.
        /// </summary>
        protected bool IsCommonDuplicate(ControlBase controlBase)
        {
            return controlBase.IsFreeVersionSpecific;
        }

        protected virtual bool IsADuplicate(ControlBase controlBase)
        {
            return IsCommonDuplicate(controlBase);
        }
    }

    /// <summary>
    /// A feature found: its label and the control that runs it.
    /// </summary>
    public class FindResult
    {
        public string Label { get; }
        public ControlBase Control { get; }

        public FindResult(string label, ControlBase control)
        {
            Label = label;
            Control = control;
        }
    }
}

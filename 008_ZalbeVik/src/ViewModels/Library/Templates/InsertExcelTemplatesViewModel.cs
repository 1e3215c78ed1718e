/*
 * Gathers the template previews into one list: the user's configured templates, then the company's
 * and the add-in's, the last two only when they hold Excel templates. Company and add-in libraries
 * are set up once in Initialize; the configured templates are rebuilt by Load whenever the user's
 * list changes. Initialize has to run before the insert command, which reads the configured
 * templates that Load creates.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PowerUser.Model.Interfaces;
using PowerUser.Model.Server;
using PowerUser.ViewModels;
using PowerUser.ViewModels.Library.Templates;
using PuCommon.Model;
using PuCommon.ViewModels.Common;
using PuCommon.Views.Helpers;
using ZalbeVik.Model.Helpers;

namespace ZalbeVik.ViewModels.Library.Templates
{
    /// <summary>
    /// The library pane's templates: the template files the user added, then the company's and the
    /// add-in's templates that come with the licence, each inserted as a new workbook from its
    /// preview; files are added to and taken out of the user's list here.
    /// </summary>
    public class InsertExcelTemplatesViewModel : MainViewModel
    {
        /// <summary>
        /// Replaced on every Load, so its images are always the ones shown in Images.
        /// </summary>
        private InsertConfiguredTemplates _configuredTemplates;
        private readonly InsertConfigureExcelTemplatesLibraries _configureLibraries = new InsertConfigureExcelTemplatesLibraries();
        internal InsertExcelCompanyTemplates CompanyTemplates { get; } = new InsertExcelCompanyTemplates();
        internal InsertPuExcelTemplates PuTemplates { get; } = new InsertPuExcelTemplates();

        private ObservableCollection<PuImageBaseViewModel> _images = new ObservableCollection<PuImageBaseViewModel>();
        public ObservableCollection<PuImageBaseViewModel> Images
        {
            get => _images;
            set => SetProperty(() => Images, ref _images, value);
        }

        private ObservableCollection<PuConfiguredTemplateBaseViewModel> _configuredTemplatesLibraries = new ObservableCollection<PuConfiguredTemplateBaseViewModel>();
        public ObservableCollection<PuConfiguredTemplateBaseViewModel> ConfiguredTemplatesLibraries
        {
            get => _configuredTemplatesLibraries;
            set => SetProperty(() => ConfiguredTemplatesLibraries, ref _configuredTemplatesLibraries, value);
        }

        private ICommand _insertTemplateCommand;
        /// <summary>
        /// The template is inserted by the first source whose images hold it; an image in none of
        /// them makes First throw.
        /// </summary>
        public ICommand InsertTemplateCommand => _insertTemplateCommand ?? (_insertTemplateCommand = new CustomRelayCommand<PuImageViewModel>(
            image => new InsertExcelTemplatesImpl[] { _configuredTemplates, CompanyTemplates, PuTemplates }.First(t => t.Images.Contains(image)).TryInsertTemplateImpl(image.PuImage), image => image != null));

        private ICommand _addLibraryCommand;
        public ICommand AddLibraryCommand => _addLibraryCommand ?? (_addLibraryCommand = new CustomRelayCommand(() =>
        {
            // The list is reloaded only when a template was really added.
            if (_configureLibraries.TryAddConfiguredTemplate(out _))
                Load();
        }));

        public void Initialize()
        {
            var failed = new List<ISharedLibraryWithPreview>();
            foreach (var library in ServerManager.Instance.SharedExcelTemplatesLibraries)
                CompanyTemplates.Initialize(library.Key, library.Value, ref failed);
            foreach (var library in ServerManager.Instance.PuExcelTemplatesLibraries)
                PuTemplates.Initialize(library.Key, library.Value, ref failed);
            // Any change to the configured libraries reloads the whole list.
            _configureLibraries.ConfiguredTemplatesUpdated += (sender, e) => Load();
            Load();
        }

        private void Load()
        {
            _configuredTemplates = new InsertConfiguredTemplates();
            Images = new ObservableCollection<PuImageBaseViewModel>(_configuredTemplates.Images
                .Concat(CompanyTemplates.HasExcelTemplates ? CompanyTemplates.Images : new List<PuImageBaseViewModel>())
                .Concat(PuTemplates.HasExcelTemplates ? PuTemplates.Images : new List<PuImageBaseViewModel>()));
            // Each configured library's view model gets Load as its callback, so removing one
            // refreshes the pane.
            ConfiguredTemplatesLibraries = new ObservableCollection<PuConfiguredTemplateBaseViewModel>(ConstantsExcel.Instance.UserSettingsManager.ConfiguredTemplatesLibraries
                .Select(c => new PuConfiguredTemplateViewModel(c, (sender, e) => Load())));
        }
    }
}

using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PowerUser.ViewModels;
using PowerUser.ViewModels.Library.Templates;
using PuCommon.Model;
using PuCommon.ViewModels.Common;
using PuCommon.Views.Helpers;
using ZalbeVik.Model.Helpers;

namespace ZalbeVik.ViewModels.Library.Templates
{
    /// <summary>
    /// The library pane's templates: the template files the user added, each inserted as a new
    /// workbook from its preview; files are added to and taken out of the list here.
    /// </summary>
    public class InsertExcelTemplatesViewModel : MainViewModel
    {
        private InsertConfiguredTemplates _configuredTemplates;
        private readonly InsertConfigureExcelTemplatesLibraries _configureLibraries = new InsertConfigureExcelTemplatesLibraries();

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
        public ICommand InsertTemplateCommand => _insertTemplateCommand ?? (_insertTemplateCommand = new CustomRelayCommand<PuImageViewModel>(
            image => _configuredTemplates.TryInsertTemplateImpl(image.PuImage), image => image != null));

        private ICommand _addLibraryCommand;
        public ICommand AddLibraryCommand => _addLibraryCommand ?? (_addLibraryCommand = new CustomRelayCommand(() =>
        {
            if (_configureLibraries.TryAddConfiguredTemplate(out _))
                Load();
        }));

        public void Initialize()
        {
            _configureLibraries.ConfiguredTemplatesUpdated += (sender, e) => Load();
            Load();
        }

        private void Load()
        {
            _configuredTemplates = new InsertConfiguredTemplates();
            Images = new ObservableCollection<PuImageBaseViewModel>(_configuredTemplates.Images);
            ConfiguredTemplatesLibraries = new ObservableCollection<PuConfiguredTemplateBaseViewModel>(ConstantsExcel.Instance.UserSettingsManager.ConfiguredTemplatesLibraries
                .Select(c => new PuConfiguredTemplateViewModel(c, (sender, e) => Load())));
        }
    }
}

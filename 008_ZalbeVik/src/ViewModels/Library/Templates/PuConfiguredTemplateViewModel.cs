/*
 * A configured-templates view model whose list of template libraries lives in the Excel user
 * settings instead of in the object itself.
 */
using PowerUser.Model.Library.Templates;
using PowerUser.ViewModels.Library.Templates;
using ZalbeVik.Model.Helpers;
using System;
using System.Collections.Generic;

namespace ZalbeVik.ViewModels.Library.Templates
{
    public class PuConfiguredTemplateViewModel : PuConfiguredTemplateBaseViewModel
    {
        public PuConfiguredTemplateViewModel(ConfiguredTemplates configuredTemplates, EventHandler<PuConfiguredTemplateBaseViewModel> onConfiguredTemplatesUpdate) : base(configuredTemplates, onConfiguredTemplatesUpdate)
        {
        }   

        /// <summary>
        /// Both reading and assigning go straight to UserSettingsManager, so a new list replaces
        /// the stored setting.
        /// </summary>
        protected override List<ConfiguredTemplates> ConfiguredTemplatesLibraries
        {
            get => ConstantsExcel.Instance.UserSettingsManager.ConfiguredTemplatesLibraries;
            set => ConstantsExcel.Instance.UserSettingsManager.ConfiguredTemplatesLibraries = value;
        }
    }
}

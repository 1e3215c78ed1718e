/*
 * Refines the inherited find view model's duplicate test: a control counts as a duplicate when the
 * shared check says so or its Id is one of a fixed set of button ids.
 */
using PowerUser.Model.CustomUI;
using PowerUser.Model.CustomUI.Interfaces.Support;
using PowerUser.ViewModels;
using ZalbeVik.Model;
using PuCommon.Model;
using PuCommon.Model.Helpers;
using PuCommon.Properties;
using PuCommon.ViewModels.Common;

namespace ZalbeVik.ViewModels
{
    internal class ExcelFindViewModel : FindViewModel
    {
        /// <summary>
        /// Ids are compared by exact string equality; a control with any other Id falls back to
        /// IsCommonDuplicate alone.
        /// </summary>
        protected override bool IsADuplicate(ControlBase controlBase)
        {
            return IsCommonDuplicate(controlBase) ||
                   controlBase.Id == "btnFind" ||
                   controlBase.Id == "btnDefaultFormatCurrency" ||
                   controlBase.Id == "btnDefaultFormatDate" ||
                   controlBase.Id == "btnDefaultFormatNumbers" ||
                   controlBase.Id == "btnDefaultSelect" ||
                   controlBase.Id == "btnDefaultHelp" ||
                   controlBase.Id == "btnDefaultCharts" ||
                   controlBase.Id == "btnDefaultFlip" ||
                   controlBase.Id == "btnDefaultCharacters" ||
                   controlBase.Id == "btnDefaultCase";
        }
}
}

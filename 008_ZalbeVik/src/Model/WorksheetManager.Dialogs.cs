using PuCommon.Views;
using ZalbeVik.Views;
using ZalbeVik.Views.Move;
using ZalbeVik.Views.Text;

namespace ZalbeVik.Model
{
    /// <summary>
    /// The worksheet features that ask their settings in a dialog; each view makes its own view
    /// model, which changes the workbook when the user confirms.
    /// </summary>
    partial class WorksheetManager
    {
        public void AddCharacter()
        {
            DialogHelper.Instance.ShowAsOfficeDialog(new CharacterAddView());
        }

        public void RemoveCharacter()
        {
            DialogHelper.Instance.ShowAsOfficeDialog(new CharacterRemoveView());
        }

        public void Concatenate()
        {
            DialogHelper.Instance.ShowAsOfficeDialog(new ConcatenateView());
        }

        public void MergedCellsManager()
        {
            DialogHelper.Instance.ShowAsOfficeDialog(new MergedCellsManagerView());
        }

        public void Transpose()
        {
            DialogHelper.Instance.ShowAsOfficeDialog(new TransposeView());
        }

        public void ChangeAbsoluteRelative()
        {
            DialogHelper.Instance.ShowAsOfficeDialog(new ChangeAbsoluteRelativeView());
        }

        public void DeleteEmptyCells()
        {
            DialogHelper.Instance.ShowAsOfficeDialog(new DeleteEmptyCellsView());
        }
    }
}

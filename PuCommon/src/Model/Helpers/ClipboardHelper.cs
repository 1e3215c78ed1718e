/*
 * Saves what is on the clipboard together with its kind, and later puts it back through SetContent
 * with that same kind.
 */
using System.Collections.Specialized;
using System.Windows.Forms;

namespace PuCommon.Model.Helpers
{
    public enum ClipboardType
    {
        Empty,
        Text,
        Image,
        FileDropList,
        Data
    }

    /// <summary>
    /// Saves what the user has on the clipboard before an operation that goes through it, and puts it
    /// back afterwards.
    /// </summary>
    public partial class ClipboardHelper
    {
        public static ClipboardHelper Instance { get; } = new ClipboardHelper();

        public object StoreClipboardContent(out ClipboardType clipboardType)
        {
            // The order of the checks decides the kind: a clipboard with both text and an image is
            // saved as text only.
            if (Clipboard.ContainsText())
            {
                clipboardType = ClipboardType.Text;
                return Clipboard.GetText();
            }
            if (Clipboard.ContainsImage())
            {
                clipboardType = ClipboardType.Image;
                return Clipboard.GetImage();
            }
            if (Clipboard.ContainsFileDropList())
            {
                clipboardType = ClipboardType.FileDropList;
                return Clipboard.GetFileDropList();
            }
            var dataObject = Clipboard.GetDataObject();
            // A data object with no format is treated as an empty clipboard.
            if (dataObject != null && dataObject.GetFormats().Length > 0)
            {
                // The data is copied out, since the clipboard's own object is released when it changes.
                var copy = new DataObject();
                foreach (var format in dataObject.GetFormats())
                {
                    var data = dataObject.GetData(format);
                    // Formats whose data comes back null are left out of the copy.
                    if (data != null) copy.SetData(format, data);
                }
                clipboardType = ClipboardType.Data;
                return copy;
            }
            clipboardType = ClipboardType.Empty;
            return null;
        }

        /// <summary>
        /// The content must be of the type that StoreClipboardContent returned for this kind, or
        /// the cast fails.
        /// </summary>
        public void SetContent(object content, ClipboardType clipboardType)
        {
            switch (clipboardType)
            {
                case ClipboardType.Text:
                    Clipboard.SetText((string)content);
                    break;
                case ClipboardType.Image:
                    Clipboard.SetImage((System.Drawing.Image)content);
                    break;
                case ClipboardType.FileDropList:
                    Clipboard.SetFileDropList((StringCollection)content);
                    break;
                case ClipboardType.Data:
                    // With true, the data stays on the clipboard after the application exits.
                    Clipboard.SetDataObject(content, true);
                    break;
                default:
                    // Empty, and any other kind, leaves the clipboard cleared.
                    Clipboard.Clear();
                    break;
            }
        }
    }
}

using PuCommon.ViewModels.Common;

namespace PowerUser.ViewModels.Contextual
{
    /// <summary>
    /// A small window shown beside an object of the document (a cell, a shape): each change is
    /// written to the object at once through Update.
    /// </summary>
    public abstract class BaseWindowContextualViewModel : MainViewModel
    {
        /// <summary>
        /// False while the window loads its values, so that loading them does not close it.
        /// </summary>
        protected bool _canClose;

        protected abstract void Update();

        protected virtual void UpdateColors()
        {
        }
    }
}

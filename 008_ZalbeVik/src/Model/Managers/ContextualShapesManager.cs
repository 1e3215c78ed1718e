/*
 * A singleton that reports whether the current selection contains shape icons by asking
 * ShapeIconsManager.
 */
using ZalbeVik.Model.Library.Icons;

namespace ZalbeVik.Model.Managers
{
    internal class ContextualShapesManager
    {
        /// <summary>
        /// Uses the same double-checked locking as ShapeIconsManager: a volatile field, a fast path
        /// outside the lock, and a recheck under Lock.
        /// </summary>
        private static volatile ContextualShapesManager _instance;
        private static readonly object Lock = new object();

        private ContextualShapesManager()
        {
        }

        public static ContextualShapesManager Instance
        {
            get
            {
                if (_instance != null) return _instance;
                lock (Lock)
                {
                    if (_instance == null)
                    {
                        _instance = new ContextualShapesManager();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Returns true when one or more selected shapes are returned as icons, and false when the
        /// count is zero.
        /// </summary>
        internal bool HasShapeIcon()
        {
            var shapes = ShapeIconsManager.Instance.GetSelectedShapeIcons();
            return shapes.Count > 0;
        }
    }
}

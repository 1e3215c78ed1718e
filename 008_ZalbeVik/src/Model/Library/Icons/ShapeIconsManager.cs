/*
 * Excel-side shape icon manager, a lazily created singleton. Its overrides pass each shape
 * operation straight to WorksheetManager.Instance: creating, grouping, ungrouping, looking up
 * shapes, listing the selection and unselecting. The protected overrides are hooks for
 * ShapeIconsManagerBase, and only GetSelectedShapes is public.
 */
using PowerUser.Model;
using PowerUser.Model.Library.Icons;
using System.Collections.Generic;

namespace ZalbeVik.Model.Library.Icons
{
    internal class ShapeIconsManager : ShapeIconsManagerBase
    {
        /// <summary>
        /// The field is volatile so that a thread reading _instance outside the lock sees a fully
        /// constructed object.
        /// </summary>
        private static volatile ShapeIconsManager _instance;
        private static readonly object Lock = new object();

        private ShapeIconsManager()
        {
        }

        /// <summary>
        /// Double-checked locking: once the instance exists, the check outside the lock skips
        /// locking. The second check inside the lock stops two threads that both saw null from each
        /// creating an instance.
        /// </summary>
        public static ShapeIconsManager Instance
        {
            get
            {
                if (_instance != null) return _instance;
                lock (Lock)
                {
                    if (_instance == null)
                    {
                        _instance = new ShapeIconsManager();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Position and size are passed through unchanged, and the OfficeShape returned is whatever
        /// WorksheetManager creates.
        /// </summary>
        protected override OfficeShape CreateOfficeShape(Microsoft.Office.Core.MsoAutoShapeType msoAutoShapeType, float left, float top, float width, float height)
        {
            return WorksheetManager.Instance.CreateOfficeShape(msoAutoShapeType, left, top, width, height);
        }

        protected override void UnSelectShapes()
        {
            WorksheetManager.Instance.UnSelectShapes();
        }

        protected override OfficeShape GroupShapes(List<OfficeShape> shapesToGroup)
        {
            return WorksheetManager.Instance.GroupShapes(shapesToGroup);
        }

        /// <summary>
        /// The params overload lets callers list shapes individually and forwards the array as
        /// given.
        /// </summary>
        protected override OfficeShape GroupShapes(params OfficeShape[] shapes)
        {
            return WorksheetManager.Instance.GroupShapes(shapes);
        }

        protected override List<OfficeShape> UnGroupShape(OfficeShape shape)
        {
            return WorksheetManager.Instance.UnGroupShape(shape);
        }

        protected override OfficeShape GetShape(int shapeId)
        {
            return WorksheetManager.Instance.GetShape(shapeId);
        }

        public override List<OfficeShape> GetSelectedShapes()
        {
            return WorksheetManager.Instance.GetSelectedShapes();
        }
    }
}

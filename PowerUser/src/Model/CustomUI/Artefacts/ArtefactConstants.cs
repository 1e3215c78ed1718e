using System.Collections.Generic;

namespace PowerUser.Model.CustomUI.Artefacts
{
    /// <summary>
    /// The controls of one artefact (ribbon, backstage or context menus), one dictionary per section,
    /// keyed by control id. The dictionaries are filled on first use and the constants then register
    /// with CustomUiConstants, which looks controls up by id.
    /// </summary>
    public abstract class ArtefactConstants
    {
        private List<Dictionary<string, ControlBase>> _dicts;

        public List<Dictionary<string, ControlBase>> Dicts
        {
            get
            {
                if (_dicts == null)
                {
                    _dicts = new List<Dictionary<string, ControlBase>>();
                    InitializeBaseDicts();
                    InitializeDicts();
                    CustomUiConstants.Register(this);
                }
                return _dicts;
            }
        }

        protected abstract void InitializeDicts();

        /// <summary>
        /// The controls that the framework itself registers before the application's.
        /// </summary>
        protected virtual void InitializeBaseDicts()
        {
        }

        /// <summary>
        /// Gives the control the callback its type defaults to when it names none.
        /// </summary>
        protected T InitializeProperties<T>(T control) where T : ControlBase
        {
            control.OnAction ??= control.DefaultOnAction;
            return control;
        }

        public bool TryGetControl(string id, out ControlBase control)
        {
            foreach (var dict in Dicts)
            {
                if (dict.TryGetValue(id, out control))
                {
                    return true;
                }
            }
            control = null;
            return false;
        }
    }
}

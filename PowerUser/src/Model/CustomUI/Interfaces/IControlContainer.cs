/*
 * CustomUi and ControlBase share this: a child list plus four ways to append to it.
 */
using System.Collections.Generic;

namespace PowerUser.Model.CustomUI.Interfaces
{
    public interface IControlContainer
    {
        List<ControlBase> Children { get; }
        void AddChildren(ControlBase control);
        void AddChildren(IEnumerable<ControlBase> controls);
        void AddChildren(IControlContainer container);
        void AddChildren(List<IControlContainer> containers);
    }
}

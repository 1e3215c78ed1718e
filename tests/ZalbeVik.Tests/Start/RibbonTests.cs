using System.Collections.Generic;
using Microsoft.Office.Core;
using PowerUser.Model.CustomUI;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using Xunit;

namespace ZalbeVik.Tests.Start
{
    /// <summary>
    /// The ribbon callbacks that reach the control registry. Those that reach the action manager need
    /// ApplicationExcel, which does not load under Mono.
    /// </summary>
    [Collection("CustomUi")]
    public class RibbonTests
    {
        [Fact]
        public void ContextMenuEntryGivesItsOwnLabelAndVisibility()
        {
            var visible = false;
            _ = new EntryConstants(() => visible).Dicts;
            var ribbon = new Ribbon();
            var control = new Control("TEST_ENTRY");

            Assert.Equal("Entry", ribbon.GetLabel(control));
            Assert.False(ribbon.GetVisible(control));
            visible = true;
            Assert.True(ribbon.GetVisible(control));
        }

        private class Control : IRibbonControl
        {
            public Control(string id) => Id = id;
            public string Id { get; }
            public object Context => null;
            public string Tag => null;
        }

        private class EntryConstants : ContextMenusConstants
        {
            private readonly System.Func<bool> _visible;

            public EntryConstants(System.Func<bool> visible) => _visible = visible;

            protected override void InitializeDicts()
            {
                Dicts.Add(new Dictionary<string, ControlBase> { { "TEST_ENTRY", InitializeProperties(new ContextMenuButton { Id = "TEST_ENTRY", GetLabel = () => "Entry", GetVisible = _visible }) } });
            }
        }
    }
}

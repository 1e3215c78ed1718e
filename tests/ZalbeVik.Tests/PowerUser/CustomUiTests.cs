/*
 * Builds the add-in's custom UI XML from the Excel ribbon, backstage and context-menu constants,
 * then checks it against those constants. Every registered control must appear with the callback
 * names its constant holds. Free-version clones must share their originals' actions and labels.
 * The context menus must hold their buttons, submenu and icon-style gallery. BuildRibbon reads
 * each constants class's Dicts before any creator runs, so the controls are registered when the
 * artefacts are built.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PowerUser.Model.CustomUI;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using PowerUser.Model.CustomUI.Artefacts.Ribbon.Controls;
using PowerUser.Model.CustomUI.Interfaces;
using Xunit;
using ZalbeVik.Model.CustomUI.Backstage;
using ZalbeVik.Model.CustomUI.ContextMenus;
using ZalbeVik.Model.CustomUI.Ribbon;

namespace ZalbeVik.Tests.PowerUser
{
    [Collection("CustomUi")]
    public class CustomUiTests
    {
        private static readonly XNamespace Ns = CustomUi.Namespace;

        /// <summary>
        /// The custom UI as the add-in's start builds it (ApplicationExcel itself does not load under
        /// Mono, so the Excel constants are registered directly).
        /// </summary>
        private static (RibbonConstantsExcel, XDocument) BuildRibbon(ContextMenusConstants contextMenus = null)
        {
            var ribbonConstants = new RibbonConstantsExcel();
            _ = ribbonConstants.Dicts;
            _ = new BackstageConstantsExcel().Dicts;
            _ = (contextMenus ?? new ContextMenusConstantsExcel()).Dicts;

            var customUi = new CustomUi();
            customUi.AddChildren(new RibbonCreatorExcel().GetArtefact(PuArtefactsManager.RibbonArtefact));
            customUi.AddChildren(new BackstageCreatorExcel().GetArtefact(PuArtefactsManager.BackstageArtefact));
            // The XML text is parsed back so the tests can query elements and attributes.
            return (ribbonConstants, XDocument.Parse(customUi.ToString()));
        }

        [Fact]
        public void RibbonXmlHoldsEveryExcelControlWithItsCallbacks()
        {
            var (constants, xml) = BuildRibbon();
            // ToDictionary throws on a repeated key, so this line also requires every id in the
            // XML to be unique.
            var elements = xml.Descendants().Where(e => e.Attribute("id") != null).ToDictionary(e => (string)e.Attribute("id"));

            Assert.Equal(Ns + "customUI", xml.Root.Name);
            Assert.Equal("Power-user", (string)xml.Root.Element(Ns + "ribbon").Element(Ns + "tabs").Element(Ns + "tab").Attribute("id"));
            Assert.NotNull(xml.Root.Element(Ns + "backstage"));

            // Free-version clones and the root "ribbon" entry are left out. Requiring more than
            // 120 controls keeps an empty or partial registration from passing the loop with few
            // checks.
            var excelControls = constants.Dicts.SelectMany(d => d.Values)
                .Where(c => !c.IsFreeVersionSpecific && c.Id != "ribbon").ToList();
            Assert.True(excelControls.Count > 120);
            foreach (var control in excelControls)
            {
                Assert.True(elements.ContainsKey(control.Id), control.Id);
                var element = elements[control.Id];
                Assert.Equal(control.OnAction, (string)element.Attribute("onAction"));
                // Label and image are compared by presence. The attribute names the shared
                // callback exactly when the control has a delegate.
                Assert.Equal(control.GetLabel != null, (string)element.Attribute("getLabel") == "GetLabel");
                Assert.Equal(control.GetImage != null, (string)element.Attribute("getImage") == "GetImage");
                Assert.Equal(control.Keytip, (string)element.Attribute("keytip"));
                // Menu separators and tabs are not expected to carry getVisible.
                if (!(control is RibbonMenuSeparator) && !(control is RibbonTab))
                {
                    Assert.Equal("GetVisible", (string)element.Attribute("getVisible"));
                }
            }

            Assert.Equal("OnButtonClicked", (string)elements["btnFind"].Attribute("onAction"));
            Assert.Equal("toggleButton", elements["btnPointerOnOff"].Name.LocalName);
            Assert.Equal("GetPressed", (string)elements["btnPointerOnOff"].Attribute("getPressed"));
            Assert.Equal("GetSize", (string)elements["btnAdvancedFunctions"].Attribute("getSize"));
            // getSize appears only on controls that need it; btnFind has none.
            Assert.Null(elements["btnFind"].Attribute("getSize"));
            Assert.Equal("false", (string)elements["groupInsert"].Attribute("autoScale"));
            Assert.Equal("menuSeparator", elements["menuSeparatorPassword"].Name.LocalName);
            Assert.NotNull(elements["menuSeparatorPassword"].Attribute("title"));

            // The help group: split button, default button then menu, as RibbonCreatorExcel builds it.
            var splitHelp = elements["splitButtonHelp"];
            // The order matters: the default button comes before the menu.
            Assert.Equal(new[] { "btnDefaultHelp", "menuHelp" }, splitHelp.Elements().Select(e => (string)e.Attribute("id")));
        }

        [Fact]
        public void FreeVersionGetsClonesOfCompatibleControlsAndTheRenewLicenseGroup()
        {
            var (constants, xml) = BuildRibbon();
            var clones = constants.Dicts.SelectMany(d => d.Values).Where(c => c.Id.StartsWith("FREE_VERSION_btn")).ToList();

            Assert.Equal(new[] { "FREE_VERSION_btnAdvancedFunctions", "FREE_VERSION_btnExcelShortcuts", "FREE_VERSION_btnFileSendAsAttachment", "FREE_VERSION_btnInsertExcelTemplates", "FREE_VERSION_btnInsertLicenseKey" },
                clones.Select(c => c.Id).OrderBy(id => id));
            Assert.All(clones, c => Assert.True(c.IsFreeVersionSpecific));
            var original = CustomUiConstants.GetCustomUiControl("btnExcelShortcuts");
            var clone = CustomUiConstants.GetCustomUiControl("FREE_VERSION_btnExcelShortcuts");
            Assert.Equal(original.OnAction, clone.OnAction);
            // The clone reuses the original's label delegate instance, not a copy.
            Assert.Same(original.GetLabel, clone.GetLabel);

            var renew = xml.Descendants(Ns + "group").Single(g => (string)g.Attribute("id") == "FREE_VERSION_groupRenewLicense");
            // The renew group holds the cloned licence-key button followed by btnOurOffers, which
            // keeps its own id.
            Assert.Equal(new[] { "FREE_VERSION_btnInsertLicenseKey", "btnOurOffers" }, renew.Elements().Select(e => (string)e.Attribute("id")));
            Assert.All(renew.Elements(), e => Assert.Equal("GetSize", (string)e.Attribute("getSize")));
        }

        [Fact]
        public void ContextMenusXmlHoldsEveryExcelContextMenuControlWithItsCallbacks()
        {
            var contextMenus = new ContextMenusConstantsExcel();
            BuildRibbon(contextMenus);
            var customUi = new CustomUi();
            customUi.AddChildren(new ContextMenusCreatorExcel().GetArtefact(PuArtefactsManager.ContextMenusArtefact));
            var xml = XDocument.Parse(customUi.ToString());
            // Context menus point at Excel's built-in menus through idMso, so elements are keyed
            // by whichever of id or idMso they carry.
            var elements = xml.Descendants().Where(e => e.Attribute("id") != null || e.Attribute("idMso") != null).ToDictionary(e => (string)(e.Attribute("id") ?? e.Attribute("idMso")));

            Assert.Equal(new[] { "ContextMenuCell", "ContextMenuShape", "ContextMenuObjectsGroup", "ContextMenuShapeFreeform" },
                xml.Descendants(Ns + "contextMenu").Select(e => (string)e.Attribute("idMso")));
            // The root "contextMenus" entry has no element of its own and is skipped.
            foreach (var control in contextMenus.Dicts.SelectMany(d => d.Values).Where(c => c.Id != "contextMenus"))
            {
                Assert.True(elements.ContainsKey(control.Id), control.Id);
                Assert.Equal(control.OnAction, (string)elements[control.Id].Attribute("onAction"));
            }
            Assert.Equal(new[] { "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_DATAS", "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS", "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_CATEGORIES", "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_LEGEND" },
                elements["CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_MENU"].Elements().Select(e => (string)e.Attribute("id")));
            Assert.Equal("GetVisible", (string)elements["CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_MENU"].Attribute("getVisible"));

            var gallery = elements["CONTEXT_MENU_SHAPE_UPDATE_ICON_STYLE"];
            Assert.Equal("OnGalleryButtonClicked", (string)gallery.Attribute("onAction"));
            // The gallery lists seven items with ids numbered 1 to 7. The third item's label is
            // "Style 3".
            Assert.Equal(Enumerable.Range(1, 7).Select(i => "CONTEXT_MENU_SHAPE_ICON_STYLE_ITEM_" + i), gallery.Elements(Ns + "item").Select(e => (string)e.Attribute("id")));
            Assert.Equal("Style 3", (string)gallery.Elements(Ns + "item").ElementAt(2).Attribute("label"));
        }
    }
}

/*
 * Builds two right-click menu buttons for Excel tornado charts: one selects chart series and one
 * refreshes the charts. Each property getter creates a new button on every read, passes it through
 * InitializeProperties and returns the result. Both click actions check the license first and then
 * hand the work to the TornadoManagerExcel singleton. Any exception is logged rather than thrown,
 * so a failing button never breaks the host menu.
 */
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using PowerUser.Model.Helpers;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Tornado;
using PuCommon.Model.Helpers;
using PuCommon.Properties;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        /// <summary>
        /// Unlike RefreshTornados, this button sets no GetVisible callback of its own.
        /// </summary>
        protected ContextMenuButton TornadosSelectChartShapesSeries
        {
            get
            {
                // Reading the property twice yields two separate button instances, not a cached
                // one.
                var contextMenuButton = new ContextMenuButton
                {
                    Id = "CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_SERIES",
                    GetLabel = () => Translations.SERIES,
                    OnAction = "OnButtonClicked",
                    ExecuteAction = () =>
                    {
                        try
                        {
                            // The license is checked on every click, not once at build time;
                            // without a valid license a warning is logged and the manager is never
                            // called.
                            if (!LicenseManager.Instance.IsValidLicense)
                            {
                                LogHelper.Warning("This feature is only available in Premium version");
                                return;
                            }

                            TornadoManagerExcel.Instance.SelectSeries();
                        }
                        catch (System.Exception ex)
                        {
                            LogHelper.Error(ex);
                        }
                    }
                };

                // The local is reassigned because InitializeProperties returns the button it set
                // up, which is the instance handed back.
                contextMenuButton = InitializeProperties(contextMenuButton);

                return contextMenuButton;
            }
        }

        protected ContextMenuButton RefreshTornados
        {
            get
            {
                var contextMenuButton = new ContextMenuButton
                {
                    Id = "CONTEXT_MENU_BTN_REFRESH_TORNADO_CHARTS",
                    GetLabel = () => Translations.REFRESH_TORNADOS,
                    GetVisible = () =>
                    {
                        try
                        {
                            // Selection is dynamic because its COM type depends on what the user
                            // selected, such as cells or shapes. Reading ShapeRange on a kind that
                            // lacks it throws, and the catch below turns that into a hidden
                            // button.
                            dynamic selection = ConstantsExcel.Instance.Application.Selection;
                            if (selection == null)
                            {
                                return false;
                            }

                            if (selection.ShapeRange == null)
                            {
                                return false;
                            }

                            // Visible only for a single shape; selecting two shapes gives Count 2
                            // and hides the button.
                            if (selection.ShapeRange.Count != 1)
                            {
                                return false;
                            }

                            if (selection.ShapeRange.Name != TornadoManagerExcel.Instance.ChartShapeName)
                            {
                                return false;
                            }

                            // A shape with the matching name but empty alternative text still
                            // hides the button.
                            if (selection.ShapeRange.AlternativeText == "")
                            {
                                return false;
                            }

                            // Once all selection checks pass, whether any charts exist decides
                            // visibility.
                            return TornadoManagerExcel.Instance.HasCharts();
                        }
                        catch (System.Exception ex)
                        {
                            // Any failure while probing the selection hides the button instead of
                            // surfacing an error.
                            LogHelper.Error(ex);
                            return false;
                        }
                    },
                    GetImage = () => "Refresh.png",
                    OnAction = "OnButtonClicked",
                    ExecuteAction = () =>
                    {
                        try
                        {
                            if (!LicenseManager.Instance.IsValidLicense)
                            {
                                LogHelper.Warning("This feature is only available in Premium version");
                                return;
                            }

                            // Same license guard as the series button, then the refresh is
                            // delegated to the manager.
                            TornadoManagerExcel.Instance.RefreshCharts();
                        }
                        catch (System.Exception ex)
                        {
                            LogHelper.Error(ex);
                        }
                    }
                };

                contextMenuButton = InitializeProperties(contextMenuButton);

                return contextMenuButton;
            }
        }
    }
}

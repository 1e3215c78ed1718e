/*
 * Supplies context-menu members for refreshing charts kept by TornadoManagerExcel: a yes/no check
 * on the current Excel selection, an image file name, a refresh action and a translated label. The
 * check and the action both go through the TornadoManagerExcel singleton, and both catch
 * exceptions and log them, so a failure gives false or no effect instead of an error to the
 * caller.
 */
using System;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using System.ComponentModel;
using System.Windows;
using Microsoft.Office.Interop.Excel;
using GraphPanelExcel = ZalbeVik.Model.Graph.GraphPanelExcel;
using CablageType = PuCommon.Model.Config.CablageType;
using CableDeliveryManagerExcel = ZalbeVik.Model.CableDeliver.CableDeliverManagerExcel;
using TextServices = PuCommon.Model.Helpers.Text.TextServices;
using ZalbeVik.Model.Helpers;
using PuCommon.Model.Helpers;
using ZalbeVik.Model.OrganizationFeature;
using ZalbeVik.Model.OrganizationFeature.ModelObject;
using PowerUser.Model.Helpers;
using PowerUser.CustomUI.Model.ContextMenus.SendTo;
using ZalbeVik.Model.Database;
using ZalbeVik.Model.Analysis;
using ZalbeVik.Model.Tornado;
using Form = System.Windows.Forms.Form;
using PuCommon.Properties;
using ZalbeVik.View.UType;
using PuCommon.Model.Helpers.Text;
using ZalbeVik.Model.OrganizationFeature.Components;
using ZalbeVik.Model.OrganizationFeature.Sheets;
using ZalbeVik.Model.OrganizationFeature.Report.Model.ModelElement;
using ZalbeVik.Model.OrganizationFeature.Report.Model.ModelElement.Add;
using ZalbeVik.Model.OrganizationFeature.Report.Model.ModelElement.Add.Table;
using ZalbeVik.Model.OrganizationFeature.Report.Model.ContentElements;
using ZalbeVik.Model.OrganizationFeature.Report.Model.ContentElements.Sheets;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        private bool RefreshTornados()
        {
            try
            {
                // Selection is read late-bound; if the selected object has no ShapeRange, as with
                // a cell range, the access throws and the catch returns false.
                dynamic sel = ConstantsExcel.Instance.Application.Selection;

                if (sel == null)
                {
                    return false;
                }

                if (sel.ShapeRange == null)
                {
                    return false;
                }

                // Selections of several shapes are rejected, so the name and alternative-text
                // checks below always read exactly one shape.
                if (sel.ShapeRange.Count != 1)
                {
                    return false;
                }

                if (sel.ShapeRange.Name != TornadoManagerExcel.Instance.ChartShapeName)
                {
                    return false;
                }

                // A shape with the expected name but empty alternative text does not qualify.
                if (sel.ShapeRange.AlternativeText == "")
                {
                    return false;
                }

                // Even a fully matching shape gives false unless the manager also reports charts.
                return TornadoManagerExcel.Instance.HasCharts();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }

        private string RefreshBitmap() {
            return "Refresh.png";
        }

        private void Refresh() {
            try
            {
                // Without a valid license the refresh is skipped and only a warning is logged.
                if (PowerUser.Model.Helpers.LicenseManager.Instance.IsValidLicense)
                {
                    TornadoManagerExcel.Instance.RefreshCharts();
                }
                else
                {
                    LogHelper.Warning("This feature is only available in Premium version");
                }
            }
            catch (Exception ex)
            {
                // Errors from the refresh are logged and not rethrown.
                LogHelper.Error(ex);
            }
        }

        private string EditTornados() {
            return Translations.EDIT_TORNADO_CHART;
        }

    }
 }

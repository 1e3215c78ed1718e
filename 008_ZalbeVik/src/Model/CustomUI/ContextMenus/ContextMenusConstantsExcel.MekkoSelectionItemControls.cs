/*
 * Builds a nested Excel context-menu tree for the Mekko chart. The top entry holds one group for
 * selecting the chart's shapes. That group is active only when the current Excel selection is a
 * single shape whose name matches MekkoManagerExcel's ChartShapeName and whose alternative text is
 * not empty. Each of its four children runs one selection method on MekkoManagerExcel when the
 * license is valid and otherwise logs a warning. Every property getter constructs new controls on
 * each access, and headers and activity are lambdas, so their values are read when the menu
 * evaluates them rather than when the control is built.
 */
using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Mekko;
using PuCommon.Model.CustomUI.ContextMenus;
using PuCommon.Properties;
using PuCommon.Model.License;
using PuCommon.Model.Helpers;
using PowerUser.Model.Helpers;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        #region Mekkos Context Menu Items
        /// <summary>
        /// Group entry whose Active lambda decides whether the four selection commands apply to the
        /// current selection.
        /// </summary>
        private MekkoSelectionMenuItemControl MekkosSelectChartShapesMenu
        {
            get
            {
                // A new control and new child controls are created on every get, so nothing is
                // cached between menu openings.
                return new MekkoSelectionMenuItemControl()
                {
                    HeaderText = () => Translations.SELECT_MEKKO_SHAPES,
                    Active = () =>
                    {
                        try
                        {
                            bool active = false;
                            // Selection is read late-bound through dynamic because Excel can
                            // return different object types here; any failure in the member
                            // accesses below lands in the catch.
                            dynamic currentSelectionContainerShapeProp = ConstantsExcel.Instance.Application.Selection;
                            // The && chain short-circuits, so ShapeRange is checked for null
                            // before Count, Name or AlternativeText are read. For example, two
                            // selected shapes give Count 2 and the item stays inactive. One shape
                            // with the right name but an empty alternative text also stays
                            // inactive.
                            if (currentSelectionContainerShapeProp != null && 
                                currentSelectionContainerShapeProp.ShapeRange != null && 
                                currentSelectionContainerShapeProp.ShapeRange.Count == 1 && 
                                currentSelectionContainerShapeProp.ShapeRange.Name == MekkoManagerExcel.Instance.ChartShapeName &&
                                currentSelectionContainerShapeProp.ShapeRange.AlternativeText != "")
                            {
                                active = true;
                            }
                            return active;
                        }
                        catch (Exception ex)
                        {
                            // The error is logged and the item is treated as inactive instead of
                            // letting the exception reach the menu code.
                            LogHelper.Error(ex);
                            return false;
                        }
                    },
                    ImageName = () => "SelectionPane.png",
                    SubMenuItems = new ObservableCollection<MekkoSelectionMenuItemControl>()
                    {
                        this.MekkosSelectChartShapesDatas,
                        this.MekkosSelectChartShapesDataLabels,
                        this.MekkosSelectChartShapesCategories,
                        this.MekkosSelectChartShapesLegend
                    }
                };
            }
        }

        /// <summary>
        /// Leaf entry whose click selects the chart's data shapes through the manager singleton.
        /// </summary>
        private MekkoSelectionMenuItemControl MekkosSelectChartShapesDatas
        {
            get
            {
                return new MekkoSelectionMenuItemControl ()
                {
                    HeaderText = () => Translations.DATA,
                    ClickHandler = new RelayCommand(() =>
                    {
                       // The try covers both the license lookup and the selection call, so a
                       // failure in either is logged and the click simply ends.
                       try 
                       {
                          if (LicenseManager.Instance.IsValidLicense)
                          {
                             // This runs only while the license is valid; the else branch only
                             // writes a warning to the log and changes no selection.
                             MekkoManagerExcel.Instance.SelectData();
                          }
                          else
                             LogHelper.Warning("This feature is only available in Premium version"); 
                         } 
                         catch (Exception ex)
                         {
                            LogHelper.Error(ex);
                         }
                    })
                };
            }
        }

        /// <summary>
        /// Leaf entry for the data labels, with the same license gate and error handling as the
        /// data entry.
        /// </summary>
        private MekkoSelectionMenuItemControl MekkosSelectChartShapesDataLabels
        {
            get
            {
                return new MekkoSelectionMenuItemControl ()
                {
                    HeaderText = () => Translations.DATA_LABELS,
                    ClickHandler = new RelayCommand(() =>
                    {
                       try
                        {
                            if (LicenseManager.Instance.IsValidLicense)
                            {
                                // Delegates to the manager, which owns the knowledge of which
                                // shapes count as data labels.
                                MekkoManagerExcel.Instance.SelectDataLabels();
                            }
                            else
                                    LogHelper.Warning("This feature is only available in Premium version");
                           } 
                           catch (Exception ex)
                           {
                                LogHelper.Error(ex);
                            }
                    })
                };
            }
        }

        /// <summary>
        /// Leaf entry for the category shapes, following the same license check, warning and error
        /// logging pattern.
        /// </summary>
        private MekkoSelectionMenuItemControl MekkosSelectChartShapesCategories
        {
            get
            {
                return new MekkoSelectionMenuItemControl ()
                {
                    HeaderText = () => Translations.CATEGORIES,
                    ClickHandler = new RelayCommand(() =>
                    {
                       try 
                       {
                            if (LicenseManager.Instance.IsValidLicense)
                            {
                                MekkoManagerExcel.Instance.SelectCategories();
                            }
                            else
                                    LogHelper.Warning("This feature is only available in Premium version");
                           } 
                           catch (Exception ex)
                           {
                                LogHelper.Error(ex);
                            }
                    })
                };
            }
        }

        /// <summary>
        /// Leaf entry for the legend, following the same license check, warning and error logging
        /// pattern.
        /// </summary>
        private MekkoSelectionMenuItemControl MekkosSelectChartShapesLegend
        {
            get
            {
                return new MekkoSelectionMenuItemControl ()
                {
                    HeaderText = () => Translations.LEGEND,
                    ClickHandler = new RelayCommand(() =>
                    {
                       try 
                       {
                            if (LicenseManager.Instance.IsValidLicense)
                            {
                                MekkoManagerExcel.Instance.SelectLegend();
                            }
                            else
                                    LogHelper.Warning("This feature is only available in Premium version");
                           } 
                           catch (Exception ex)
                           {
                                LogHelper.Error(ex);
                            }
                    })
                };
            }
        }

        /// <summary>
        /// Root of this menu tree, which runs from this entry to the select-shapes group and then
        /// to the Data, Data labels, Categories and Legend entries.
        /// </summary>
        private MekkoSelectionMenuItemControl MekkosMenu
        {
            get
            {
                return new MekkoSelectionMenuItemControl()
                {
                    ImageName = () => "Calendar.png",
                    HeaderText = () => Translations.RIGHT_CLICK_ON_A_CELL_LAYOUT,
                    SubMenuItems = new ObservableCollection<MekkoSelectionMenuItemControl>()
                    {
                        this.MekkosSelectChartShapesMenu
                    }
                };
            }
        }

        #endregion         
    }
}

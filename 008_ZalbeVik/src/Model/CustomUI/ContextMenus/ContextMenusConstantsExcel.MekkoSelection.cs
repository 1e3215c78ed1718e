/*
 * Builds the Excel context-menu entries for picking parts of a Mekko chart: a submenu and three
 * buttons that select the chart's data, data labels or categories. Each property getter creates a
 * new item on every read and passes it through InitializeProperties before returning it. The
 * submenu shows only when a single Mekko chart shape is selected. Each button checks the license
 * before calling MekkoManagerExcel, and logs errors instead of throwing them.
 */
using System;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using PowerUser.Model.Helpers;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Mekko;
using PuCommon.Model.Helpers;
using PuCommon.Properties;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
	internal partial class ContextMenusConstantsExcel : ContextMenusConstants
	{
		protected ContextMenuMenu MekkosSelectChartShapesMenu
		{
			get
			{
				var _item = new ContextMenuMenu
				{
					Id = "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_MENU",
					GetLabel = () => Translations.SELECT_MEKKO_SHAPES,
					GetVisible = () =>
					{
						try
						{
							var _sel = ConstantsExcel.Instance.Application.Selection;
							// The null checks come first, so Count, Name and AlternativeText are
							// never read on a missing ShapeRange. A selection of several shapes, a
							// shape with another name, or empty alternative text all hide the
							// menu.
							if (( _sel == null )
								|| ( _sel.ShapeRange == null )
								|| ( _sel.ShapeRange.Count != 1 )
								|| ( _sel.ShapeRange.Name != MekkoManagerExcel.Instance.ChartShapeName )
								|| ( _sel.ShapeRange.AlternativeText == "" ))
							{
								return false;
							}

							return true;
						}
						catch (Exception _e)
						{
							LogHelper.Error(_e);
						}

						// This is reached only when reading the selection threw, so a failure
						// hides the menu instead of surfacing.
						return false;
					},
					GetImage = () => "SelectionPane.png"
				};

				return InitializeProperties(_item);
			}
		}

		protected ContextMenuButton MekkosSelectChartShapesDatas
		{
			get
			{
				var _item = new ContextMenuButton
				{
					Id = "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_DATAS",
					GetLabel = () => Translations.DATA,
					OnAction = "OnButtonClicked",
					ExecuteAction = () =>
						{
							try
							{
								// Without a valid license, the click only logs a warning and
								// leaves the selection unchanged.
								if (LicenseManager.Instance.IsValidLicense)
								{
									MekkoManagerExcel.Instance.SelectData();
								}
								else
								{
									LogHelper.Warning("This feature is only available in Premium version");
								}
							}
							catch (Exception _e)
							{
								LogHelper.Error(_e);
							}
						}
				};

				return InitializeProperties(_item);
			}
		}

		protected ContextMenuButton MekkosSelectChartShapesDataLabels
		{
			get
			{
				var _item = new ContextMenuButton
				{
					Id = "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS",
					GetLabel = () => Translations.DATA_LABELS,
					OnAction = "OnButtonClicked",
					ExecuteAction = () =>
						{
							try
							{
								if (LicenseManager.Instance.IsValidLicense)
								{
									MekkoManagerExcel.Instance.SelectDataLabels();
								}
								else
								{
									LogHelper.Warning("This feature is only available in Premium version");
								}
							}
							catch (Exception _e)
							{
								LogHelper.Error(_e);
							}
						}
				};

				return InitializeProperties(_item);
			}
		}

		protected ContextMenuButton MekkosSelectChartShapesCategories
		{
			get
			{
				var _item = new ContextMenuButton
				{
					Id = "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_CATEGORIES",
					GetLabel = () => Translations.CATEGORIES,
					OnAction = "OnButtonClicked",
					ExecuteAction = () =>
						{
							try
							{
								if (LicenseManager.Instance.IsValidLicense)
								{
									MekkoManagerExcel.Instance.SelectCategories();
								}
								else
								{
									LogHelper.Warning("This feature is only available in Premium version");
								}
							}
							catch (Exception _e)
							{
								// Errors from the selection call are logged and swallowed, so a
								// failed click does not escape the handler.
								LogHelper.Error(_e);
							}
						}
				};

				return InitializeProperties(_item);
			}
		}
	}
}

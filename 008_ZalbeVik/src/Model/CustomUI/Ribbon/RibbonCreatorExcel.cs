/*
 * Builds the Excel ribbon as an in-memory tree of controls: a ribbon root holds a tab collection,
 * the collection holds one tab, and that tab holds fourteen groups. GetArtefact is the entry
 * point; it calls CreateTabs, which calls CreatePowerUserGroups, which calls one builder per group
 * in a fixed order. Each group builder fetches controls by string identifier through the inherited
 * GetControlBase helpers and nests them from the bottom up: buttons into menus, menus into split
 * buttons, and split buttons and loose buttons into the group. The finished group is then
 * returned. The class declares no fields, so the whole tree is assembled within each GetArtefact
 * call.
 */
using PowerUser.Model.CustomUI;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.Ribbon;
using PowerUser.Model.CustomUI.Artefacts.Ribbon.Controls;
using PowerUser.Model.CustomUI.Interfaces;
using System.Collections.Generic;

namespace ZalbeVik.Model.CustomUI.Ribbon {
    /// <summary>
    /// Fulfils IArtefact through GetArtefact; the group builders declared here are private and are
    /// reached only through that call chain.
    /// </summary>
    internal class RibbonCreatorExcel : RibbonCreator, IArtefact {
        public IControlContainer GetArtefact(PuArtefact artefact) {
            // The root is the one control taken from CustomUiConstants under the key "ribbon";
            // every other control in this class comes from GetControlBase.
            RibbonObject ribbonObject = CustomUiConstants.GetCustomUiControl<RibbonObject>("ribbon");
            // The tree below the root is built fully by CreateTabs before it is attached, so the
            // root receives a complete tab collection in a single call.
            ribbonObject.AddChildren(CreateTabs());
            return ribbonObject;
        }

        /// <summary>
        /// Créer les Tabs du Ruban
        /// </summary>
        private IControlContainer CreateTabs() {
            // The tab goes inside this collection rather than onto the root directly, which gives
            // the nesting ribbon > tabs > tab > groups.
            var ribbonTabs = new RibbonTabs();

            // This is the only tab created, and every group built below ends up under it.
            var ribbonTab = GetControlBase<RibbonTab>("Power-user");

            // Every group builder runs during this call, before the tab is attached to the
            // collection.
            ribbonTab.AddChildren(CreatePowerUserGroups());


            ribbonTabs.AddChildren(ribbonTab);

            return ribbonTabs;
        }

        /// <summary>
        /// Créer les Toolbars du PowerUSer Tab
        /// <returns>List de RibbonGroup</returns>
        /// </summary>
        private List<IControlContainer> CreatePowerUserGroups() {
            // The initializer order is the order in which the groups are handed to the tab, so
            // moving an entry here moves that group in the list. The builders run one at a time,
            // top to bottom, while the list is filled.
            var powerUserGroups = new List<IControlContainer> {
                CreateGroupHelp(),
                CreateGroupRenewLicense(),
                CreateGroupInsert(),
                CreateGroupCharts(),
                CreateGroupMove(),
                CreateGroupMerge(),
                CreateGroupText(),
                CreateGroupFormat(),
                CreateGroupCells(),
                CreateGroupClean(),
                CreateGroupData(),
                CreateGroupPreferences(),
                CreateGroupFormulas(),
                CreateGroupFile()
            };


            return powerUserGroups;
        }

        /// <summary>
        /// Créer le Groupe d'aide
        /// </summary>
        /// <returns>Nom du Groupe</returns>
        private IControlContainer CreateGroupHelp() {
            // The help group holds two split buttons followed by one plain settings button.
            RibbonGroup groupHelp = GetControlBase<RibbonGroup>("groupHelp");

            var children = new List<ControlBase>();


            // Each split button in this class follows the same pattern: first its default button,
            // then a menu holding the remaining buttons.
            RibbonSplitButton splitButtonHelp = GetControlBase<RibbonSplitButton>("splitButtonHelp");

            // The default button is added before the menu, so it is the split button's first
            // child.
            splitButtonHelp.AddChildren(GetControlBase("btnDefaultHelp"));

            // The five entries are added one by one, and menuHelp keeps them in that sequence.
            var menuHelp = GetControlBase<RibbonMenu>("menuHelp");

            menuHelp.AddChildren(GetControlBase("btnFind"));
            menuHelp.AddChildren(GetControlBase("btnUserGuide"));
            menuHelp.AddChildren(GetControlBase("btnYoutube"));
            menuHelp.AddChildren(GetControlBase("btnExcelShortcuts"));
            menuHelp.AddChildren(GetControlBase("btnBlogs"));

            // The menu is attached only after it has been filled, and it becomes the split
            // button's second child.
            splitButtonHelp.AddChildren(menuHelp);

            children.Add(splitButtonHelp);


            // This second split button uses the same default-then-menu pattern, with three
            // license-related entries in its menu.
            RibbonSplitButton splitButtonInformation = GetControlBase<RibbonSplitButton>("splitButtonInformation");

            splitButtonInformation.AddChildren(GetControlBase("btnDefaultInformation"));

            var menuInformation = GetControlBase<RibbonMenu>("menuInformation");

            menuInformation.AddChildren(GetControlBase("btnAboutYourPowerUserLicense"));
            menuInformation.AddChildren(GetControlBase("btnRecommendPowerUser"));
            menuInformation.AddChildren(GetControlBase("btnInsertLicenseKey"));

            splitButtonInformation.AddChildren(menuInformation);


            children.Add(splitButtonInformation);
            // BtnSettings is added as a plain control after both split buttons, which makes it the
            // group's third child. Its identifier starts with a capital B, unlike the other
            // buttons.
            children.Add(GetControlBase("BtnSettings"));


            // The whole list is attached in one AddChildren call, so the group receives the
            // controls in the order they were added to the list.
            groupHelp.AddChildren(children);

            return groupHelp;
        }

        /// <summary>
        /// Créer Ruban Insert
        /// </summary>
        /// <returns>Nom du Ruban</returns>
        private IControlContainer CreateGroupInsert() {
            // This group has a single child: the library split button.
            RibbonGroup groupInsert = GetControlBase<RibbonGroup>("groupInsert");

            var children = new List<ControlBase>();

            // The split button's menu lists five insert actions, which follow the default library
            // button.
            RibbonSplitButton splitButtonLibrary = GetControlBase<RibbonSplitButton>("splitButtonLibrary");

            splitButtonLibrary.AddChildren(GetControlBase("btnDefaultLibrary"));

            RibbonMenu menuLibrary = GetControlBase<RibbonMenu>("menuLibrary");

            menuLibrary.AddChildren(GetControlBase("btnInsertExcelTemplates"));
            menuLibrary.AddChildren(GetControlBase("btnInsertIcons"));
            menuLibrary.AddChildren(GetControlBase("btnInsertPictures"));
            menuLibrary.AddChildren(GetControlBase("btnInsertCharts"));
            menuLibrary.AddChildren(GetControlBase("btnInsertMaps"));

            splitButtonLibrary.AddChildren(menuLibrary);

            children.Add(splitButtonLibrary);


            groupInsert.AddChildren(children);

            return groupInsert;
        }

        /// <summary>
        /// Créer Ruban Charts
        /// </summary>
        /// <returns>Nom du Ruban</returns>
        private IControlContainer CreateGroupCharts() {
            // Here the split button is built before the children list exists, unlike the other
            // groups.
            RibbonGroup groupCharts = GetControlBase<RibbonGroup>("groupCharts");

            RibbonSplitButton splitButtonCharts = GetControlBase<RibbonSplitButton>("splitButtonCharts");

            splitButtonCharts.AddChildren(GetControlBase("btnDefaultCharts"));


            var menuCharts = GetControlBase<RibbonMenu>("menuCharts");

            menuCharts.AddChildren(GetControlBase("btnCreateMekkoChart"));
            menuCharts.AddChildren(GetControlBase("btnCreateSankeyChart"));
            menuCharts.AddChildren(GetControlBase("btnCreateWaterfallChart"));
            menuCharts.AddChildren(GetControlBase("btnCreateTornadoChart"));


            splitButtonCharts.AddChildren(menuCharts);

            // The two dimension buttons are placed in the list first, and the already-built split
            // button is appended after them. The group's order is therefore copy, paste, then the
            // charts split button, even though the split button was created first.
            List<ControlBase> children = new List<ControlBase>() {
                GetControlBase("btnCopyChartDimensionsExcel"),
                GetControlBase("btnPasteChartDimensionsExcel")
            };
            children.Add(splitButtonCharts);


            // The three children are attached together in one call, in the order copy, paste,
            // split button.
            groupCharts.AddChildren(children);

            return groupCharts;
        }

        /// <summary>
        /// Créer Ruban Move
        /// </summary>
        /// <returns>Nom du Ruban</returns>
        private IControlContainer CreateGroupMove() {
            // The move group orders its children as swap split button, transpose button, then flip
            // split button.
            RibbonGroup groupMove = GetControlBase<RibbonGroup>("groupMove");

            var children = new List<ControlBase>();


            // The swap menu holds a single entry, btnSwapFormat, which appears after the default
            // swap button.
            RibbonSplitButton splitButtonSwap = GetControlBase<RibbonSplitButton>("splitButtonSwap");

            splitButtonSwap.AddChildren(GetControlBase("btnDefaultSwap"));

            var menuSwap = GetControlBase<RibbonMenu>("menuSwap");

            menuSwap.AddChildren(GetControlBase("btnSwapFormat"));

            splitButtonSwap.AddChildren(menuSwap);

            children.Add(splitButtonSwap);


            // Transpose is a plain button added between the two split buttons, so it is the
            // group's second child.
            children.Add(GetControlBase("btnTranspose"));


            // The flip split button offers vertical and horizontal variants in its menu and is the
            // last child of the group.
            RibbonSplitButton splitButtonFlip = GetControlBase<RibbonSplitButton>("splitButtonFlip");

            splitButtonFlip.AddChildren(GetControlBase("btnDefaultFlip"));

            var menuFlip = GetControlBase<RibbonMenu>("menuFlip");

            menuFlip.AddChildren(GetControlBase("btnFlipVertically"));
            menuFlip.AddChildren(GetControlBase("btnFlipHorizontally"));

            splitButtonFlip.AddChildren(menuFlip);

            children.Add(splitButtonFlip);

            groupMove.AddChildren(children);

            return groupMove;
        }

        /// <summary>
        /// Créer Ruban Merge
        /// </summary>
        /// <returns>Nom du Ruban</returns>
        private IControlContainer CreateGroupMerge() {
            // The merge group contains only plain buttons, with no split button or menu.
            RibbonGroup groupMerge = GetControlBase<RibbonGroup>("groupMerge");

            // The trailing comma after the third entry adds no element, so the list holds exactly
            // three controls.
            var children = new List<ControlBase> {
                GetControlBase("btnCenterAcrossSelection"),
                GetControlBase("btnMergedCellsManager"),
                GetControlBase("btnConcatenate"),
            };

            groupMerge.AddChildren(children);

            return groupMerge;
        }

        /// <summary>
        /// Créer Ruban Text
        /// </summary>
        /// <returns>Nom du Ruban</returns>
        private IControlContainer CreateGroupText() {
            // The text group holds two split buttons, one for characters and one for case.
            RibbonGroup groupText = GetControlBase<RibbonGroup>("groupText");

            var children = new List<ControlBase>();


            RibbonSplitButton splitButtonCharacters = GetControlBase<RibbonSplitButton>("splitButtonCharacters");

            splitButtonCharacters.AddChildren(GetControlBase("btnDefaultCharacters"));

            var menuCharacters = GetControlBase<RibbonMenu>("menuCharacters");

            menuCharacters.AddChildren(GetControlBase("btnCharactersAdd"));
            menuCharacters.AddChildren(GetControlBase("btnCharactersRemove"));

            splitButtonCharacters.AddChildren(menuCharacters);

            children.Add(splitButtonCharacters);


            // The case menu has five entries; btnToggleCase comes last, after the four fixed-case
            // options.
            RibbonSplitButton splitButtonCase = GetControlBase<RibbonSplitButton>("splitButtonCase");

            splitButtonCase.AddChildren(GetControlBase("btnDefaultCase"));

            var menuCase = GetControlBase<RibbonMenu>("menuCase");

            menuCase.AddChildren(GetControlBase("btnCaseSentence"));
            menuCase.AddChildren(GetControlBase("btnCaseLower"));
            menuCase.AddChildren(GetControlBase("btnCaseUpper"));
            menuCase.AddChildren(GetControlBase("btnCaseProper"));
            menuCase.AddChildren(GetControlBase("btnToggleCase"));

            splitButtonCase.AddChildren(menuCase);

            children.Add(splitButtonCase);


            groupText.AddChildren(children);

            return groupText;
        }

        /// <summary>
        /// Créer Ruban Format
        /// </summary>
        /// <returns>Nom du Ruban</returns>
        private IControlContainer CreateGroupFormat() {
            // This group is filled in two stages: first through the list, then with direct
            // additions further down.
            RibbonGroup groupFormat = GetControlBase<RibbonGroup>("groupFormat");

            var children = new List<ControlBase>();


            // The number-format menu holds six entries, ordered from plain numbers through
            // thousands, millions and billions to the two percentage formats.
            RibbonSplitButton splitButtonFormatNumbers = GetControlBase<RibbonSplitButton>("splitButtonFormatNumbers");

            splitButtonFormatNumbers.AddChildren(GetControlBase("btnDefaultFormatNumbers"));

            var menuFormatNumbers = GetControlBase<RibbonMenu>("menuFormatNumbers");

            menuFormatNumbers.AddChildren(GetControlBase("btnFormatAsNumbers"));
            menuFormatNumbers.AddChildren(GetControlBase("btnFormatAsThousands"));
            menuFormatNumbers.AddChildren(GetControlBase("btnFormatAsMillions"));
            menuFormatNumbers.AddChildren(GetControlBase("btnFormatAsBillions"));
            menuFormatNumbers.AddChildren(GetControlBase("btnFormatAsPercentagePoints"));
            menuFormatNumbers.AddChildren(GetControlBase("btnFormatAsPercentageBasePoints"));

            splitButtonFormatNumbers.AddChildren(menuFormatNumbers);

            children.Add(splitButtonFormatNumbers);


            // The currency menu mirrors the number scales with four entries.
            RibbonSplitButton splitButtonFormatCurrency = GetControlBase<RibbonSplitButton>("splitButtonFormatCurrency");

            splitButtonFormatCurrency.AddChildren(GetControlBase("btnDefaultFormatCurrency"));

            var menuFormatCurrency = GetControlBase<RibbonMenu>("menuFormatCurrency");

            menuFormatCurrency.AddChildren(GetControlBase("btnFormatCurrency"));
            menuFormatCurrency.AddChildren(GetControlBase("btnFormatCurrencyAsThousands"));
            menuFormatCurrency.AddChildren(GetControlBase("btnFormatCurrencyAsMillions"));
            menuFormatCurrency.AddChildren(GetControlBase("btnFormatCurrencyAsBillions"));

            splitButtonFormatCurrency.AddChildren(menuFormatCurrency);

            children.Add(splitButtonFormatCurrency);


            // Only the number and currency split buttons go through the list. The date split
            // button and the three border buttons are appended afterwards, so the final order is
            // numbers, currency, date, vertical borders, horizontal borders, all borders.
            groupFormat.AddChildren(children);


            // The date split button is built after the list has already been attached, so it must
            // be added to the group directly.
            RibbonSplitButton splitButtonFormatDate = GetControlBase<RibbonSplitButton>("splitButtonFormatDate");

            splitButtonFormatDate.AddChildren(GetControlBase("btnDefaultFormatDate"));


            var menuFormatDate = GetControlBase<RibbonMenu>("menuFormatDate");

            menuFormatDate.AddChildren(GetControlBase("btnFormatDateAsYyyyMmDd"));
            menuFormatDate.AddChildren(GetControlBase("btnFormatDateAsDdMmYyyy"));
            menuFormatDate.AddChildren(GetControlBase("btnFormatDateAsMmDdYyyy"));
            menuFormatDate.AddChildren(GetControlBase("btnFormatDateAsLongDate"));

            splitButtonFormatDate.AddChildren(menuFormatDate);

            // This uses the single-control overload of AddChildren instead of a list; it appends
            // the control after the children already present.
            groupFormat.AddChildren(splitButtonFormatDate);
            // The three border buttons are plain controls appended in sequence, and they close the
            // group.
            groupFormat.AddChildren(GetControlBase("btnVerticalBorders"));
            groupFormat.AddChildren(GetControlBase("btnHorizontalBorders"));
            groupFormat.AddChildren(GetControlBase("btnAllBorders"));


            return groupFormat;
        }

        /// <summary>
        /// Créer Ruban Cells
        /// </summary>
        /// <returns>Nom du Ruban</returns>
        private IControlContainer CreateGroupCells() {
            // The cells group is also filled in two stages: a list, then one direct addition.
            RibbonGroup groupCells = GetControlBase<RibbonGroup>("groupCells");

            var children = new List<ControlBase>();

            // The select menu holds seven selection criteria, all of which follow the default
            // select button.
            RibbonSplitButton splitButtonSelect = GetControlBase<RibbonSplitButton>("splitButtonSelect");

            splitButtonSelect.AddChildren(GetControlBase("btnDefaultSelect"));

            var menuSelect = GetControlBase<RibbonMenu>("menuSelect");

            menuSelect.AddChildren(GetControlBase("btnSelectFillColor"));
            menuSelect.AddChildren(GetControlBase("btnSelectTextColor"));
            menuSelect.AddChildren(GetControlBase("btnSelectBold"));
            menuSelect.AddChildren(GetControlBase("btnSelectItalic"));
            menuSelect.AddChildren(GetControlBase("btnSelectUnderline"));
            menuSelect.AddChildren(GetControlBase("btnSelectVisible"));
            menuSelect.AddChildren(GetControlBase("btnSelectMergedCells"));

            splitButtonSelect.AddChildren(menuSelect);

            children.Add(splitButtonSelect);


            // btnShowAllCells is a plain button added after the select split button.
            children.Add(GetControlBase("btnShowAllCells"));



            groupCells.AddChildren(children);

            // Because this button is added after the list, btnCreateLinkedPicture is the group's
            // third and last child.
            groupCells.AddChildren(GetControlBase("btnCreateLinkedPicture"));

            return groupCells;
        }

        /// <summary>
        /// Créer Ruban Clean
        /// </summary>
        /// <returns>Nom du Ruban</returns>
        private IControlContainer CreateGroupClean() {
            // The clean group has two plain buttons, added directly without an intermediate list.
            RibbonGroup groupClean = GetControlBase<RibbonGroup>("groupClean");

            groupClean.AddChildren(GetControlBase("btnDeleteEmptyCells"));
            groupClean.AddChildren(GetControlBase("btnCleanFormulas"));

            return groupClean;
        }

        /// <summary>
        /// Créer Ruban Data
        /// </summary>
        /// <returns>Nom du Ruban</returns>
        private IControlContainer CreateGroupData() {
            // The data group has two plain buttons, added directly in the order shown.
            RibbonGroup groupData = GetControlBase<RibbonGroup>("groupData");
            groupData.AddChildren(GetControlBase("btnCopyPasteVisibleCells"));
            groupData.AddChildren(GetControlBase("btnUnpivotTable"));

            return groupData;
        }

        /// <summary>
        /// Créer Ruban Preferences
        /// </summary>
        /// <returns>Nom du Ruban</returns>
        private IControlContainer CreateGroupPreferences() {
            // The three OnOff buttons are only placed here; nothing in this builder reads or sets
            // any on/off state.
            RibbonGroup groupPreferences = GetControlBase<RibbonGroup>("groupPreferences");
            groupPreferences.AddChildren(GetControlBase("btnPointerOnOff"));
            groupPreferences.AddChildren(GetControlBase("btnAutoFitOnOff"));
            groupPreferences.AddChildren(GetControlBase("btnCalendarOnOff"));

            return groupPreferences;
        }

        /// <summary>
        /// Créer Ruban Formulas
        /// </summary>
        /// <returns>Nom du Ruban</returns>
        private IControlContainer CreateGroupFormulas() {
            // The formulas group has five plain buttons, attached together from one list.
            RibbonGroup groupFormulas = GetControlBase<RibbonGroup>("groupFormulas");

            var children = new List<ControlBase> {
                GetControlBase("btnChangeAbsoluteRelative"),
                GetControlBase("btnCalculateSelection"),
                GetControlBase("btnAdvancedFunctions"),
                GetControlBase("btnEditDirectlyInCells"),
                GetControlBase("btnPasteExactFormula"),        
            };

            groupFormulas.AddChildren(children);

            return groupFormulas;
        }

        /// <summary>
        /// The file group holds the save-and-send split button followed by the tab explorer button.
        /// </summary>
        private IControlContainer CreateGroupFile() {
            RibbonGroup groupFile = GetControlBase<RibbonGroup>("groupFile");


            var children = new List<ControlBase>();

            RibbonSplitButton splitButtonSaveAndSend = GetControlBase<RibbonSplitButton>("splitButtonSaveAndSend");

            splitButtonSaveAndSend.AddChildren(GetControlBase("btnDefaultSaveAndSend"));

            // This menu mixes separators with buttons, and each separator is added through
            // GetControlBase just like a button.
            var menuSaveAndSend = GetControlBase<RibbonMenu>("menuSaveAndSend");

            // The menu opens with a separator, followed by three workbook actions: send as
            // attachment, save, and rename.
            menuSaveAndSend.AddChildren(GetControlBase("menuSeparatorSaveAndSendWorkbook"));
            menuSaveAndSend.AddChildren(GetControlBase("btnFileSendAsAttachment"));
            menuSaveAndSend.AddChildren(GetControlBase("btnFileSaveWorkbook"));
            menuSaveAndSend.AddChildren(GetControlBase("btnRenameWorkbook"));

            // A second separator divides the workbook actions from the two password actions that
            // come after it.
            menuSaveAndSend.AddChildren(GetControlBase("menuSeparatorPassword"));
            menuSaveAndSend.AddChildren(GetControlBase("btnSetPassword"));
            menuSaveAndSend.AddChildren(GetControlBase("btnRemovePassword"));

            splitButtonSaveAndSend.AddChildren(menuSaveAndSend);

            children.Add(splitButtonSaveAndSend);
            // btnTabExplorer is a plain button placed after the split button, which makes it the
            // group's second child.
            children.Add(GetControlBase("btnTabExplorer"));

            // Both children are attached in one call, and this completes the last group in
            // CreatePowerUserGroups.
            groupFile.AddChildren(children);

            return groupFile;
        }
    }
}

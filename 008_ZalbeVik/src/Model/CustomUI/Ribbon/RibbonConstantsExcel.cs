/*
 * Builds the Excel ribbon's control definitions and registers them by string key in per-section
 * dictionaries. InitializeDicts overrides the base hook: it calls the inherited InitializeGeneral,
 * then fills each of thirteen private dictionaries and adds each one to the inherited Dicts
 * collection, and finally calls InitializeFreeVersion. Each dictionary is filled by reading getter
 * properties. Every getter creates a new control object, sets its Id, callback name, text sources,
 * image file name and sometimes a keytip, then returns the result of passing it through
 * InitializeProperties. Some registered controls, such as SplitButtonLibrary or BtnSettings, are
 * not declared in this class and are inherited from RibbonConstants. The dictionaries are filled
 * with Dictionary.Add and never cleared, so the fill sequence can run only once per instance.
 */
using System.Collections.Generic;
using PowerUser.Model.CustomUI;
using PowerUser.Model.CustomUI.Artefacts.Ribbon;
using PowerUser.Model.CustomUI.Artefacts.Ribbon.Controls;
using PowerUser.Model.CustomUI.Interfaces;
using ZalbeVik.Model.CustomUI.Ribbon.Properties;

namespace ZalbeVik.Model.CustomUI.Ribbon
{
    /// <summary>
    /// Registers 132 entries across the thirteen section dictionaries. Every control getter is
    /// read-only and builds a new object on each read. The instances stored in the dictionaries are
    /// therefore the ones created while InitializeDicts runs, and reading a property later yields a
    /// separate object that no dictionary holds.
    /// </summary>
    internal class RibbonConstantsExcel : RibbonConstants, IRibbonConstantExcel
    {
        /// <summary>
        /// Each section is filled first and then handed to Dicts. If Dictionary.Add throws on a
        /// duplicate key, InitializeDicts exits at once. That section's dictionary is then never
        /// added to Dicts, and neither the later sections nor InitializeFreeVersion run.
        /// </summary>
        protected override void InitializeDicts()
        {

            // InitializeGeneral is inherited and is called before any Excel section dictionary is
            // built or added.
            InitializeGeneral();

            // help
            InitializeHelp();
            // Dicts.Add is called in this fixed order: help, insert, charts, move, merge, text,
            // format, cells, formulas, clean, data, preferences, file. Code that walks Dicts in
            // insertion order meets the sections in that sequence.
            Dicts.Add(_dictHelp);

            // Insert
            InitializeInsert();
            Dicts.Add(_dictInsert);

            // Charts
            InitializeCharts();
            Dicts.Add(_dictCharts);

            // Move
            InitializeMove();
            Dicts.Add(_dictMove);

            // Merge
            InitializeMerge();
            Dicts.Add(_dictMerge);

            // Text
            InitializeText();
            Dicts.Add(_dictText);

            // Format
            InitializeFormat();
            Dicts.Add(_dictFormat);

            // Cells
            InitializeCells();
            Dicts.Add(_dictCells);

            // Formulas
            InitializeFormulas();
            // Formulas is added before Clean, Data and Preferences, although InitializeFormulas is
            // declared after InitializePreferences further down. The order of these calls, not the
            // order of the declarations, decides where each section lands in Dicts.
            Dicts.Add(_dictFormulas);

            // Clean
            InitializeClean();
            Dicts.Add(_dictClean);

            // Data
            InitializeData();
            Dicts.Add(_dictData);

            // Preferences
            InitializePreferences();
            Dicts.Add(_dictPreferences);

            // File
            InitializeFile();
            Dicts.Add(_dictFile);

            // InitializeFreeVersion runs last, after all thirteen section dictionaries have been
            // added to Dicts. In this class, four controls set IsFreeVersionCompatible to true:
            // BtnExcelShortcuts, BtnInsertExcelTemplates, BtnAdvancedFunctions and
            // FileSendAsAttachment.
            InitializeFreeVersion();
        }
        #region Dictionaries

        /// <summary>
        /// Each section keeps its own map from key string to control. The fields are readonly and
        /// are created by their initializers, which C# runs before any base constructor. They
        /// therefore already exist whenever InitializeDicts is called, even from a base
        /// constructor. Dictionary.Add throws ArgumentException on a key that is already present,
        /// so running an Initialize method twice on one instance fails.
        /// </summary>
        private readonly Dictionary<string, ControlBase> _dictHelp = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictInsert = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictCharts = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictMove = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictMerge = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictText = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictFormat = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictCells = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictFormulas = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictClean = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictData = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictPreferences = new Dictionary<string, ControlBase>();
        /// <summary>
        /// All thirteen dictionaries use the default string comparer, which is ordinal and
        /// case-sensitive. A lookup has to match a key's exact spelling and casing.
        /// </summary>
        private readonly Dictionary<string, ControlBase> _dictFile = new Dictionary<string, ControlBase>();

        #endregion

        #region Initialize Dictionaries

        /// <summary>
        /// Registers sixteen entries. Six of them are declared in this class: GroupHelp,
        /// SplitButtonHelp, BtnDefaultHelp, MenuHelp, BtnFind and BtnExcelShortcuts. The other ten,
        /// from BtnUserGuide through BtnSettings, are not declared here and come from
        /// RibbonConstants, because this class is not partial.
        /// </summary>
        private void InitializeHelp()
        {
            // Each Add reads its getter once, so the stored control is the object built at this
            // moment. The dictionary is flat: nothing here records which menu or split button a
            // control sits under.
            _dictHelp.Add("groupHelp", GroupHelp);
            _dictHelp.Add("splitButtonHelp", SplitButtonHelp);
            _dictHelp.Add("btnDefaultHelp", BtnDefaultHelp);
            _dictHelp.Add("menuHelp", MenuHelp);
            _dictHelp.Add("btnFind", BtnFind);
            _dictHelp.Add("btnExcelShortcuts", BtnExcelShortcuts);
            _dictHelp.Add("btnUserGuide", BtnUserGuide);
            _dictHelp.Add("btnYoutube", BtnYoutube);
            _dictHelp.Add("btnBlogs", BtnBlogs);
            // From here to the end of the method, every value is an inherited member, so its Id
            // and settings are defined where that member is declared.
            _dictHelp.Add("splitButtonInformation", SplitButtonInformation);
            _dictHelp.Add("btnDefaultInformation", BtnDefaultInformation);
            _dictHelp.Add("menuInformation", MenuInformation);
            _dictHelp.Add("btnAboutYourPowerUserLicense", BtnAboutYourPowerUserLicense);
            _dictHelp.Add("btnRecommendPowerUser", BtnRecommendPowerUser);
            _dictHelp.Add("btnInsertLicenseKey", BtnInsertLicenseKey);
            // This key starts with a capital letter. With the case-sensitive comparer, a lookup
            // only finds it under exactly "BtnSettings".
            _dictHelp.Add("BtnSettings", BtnSettings);
        }

        /// <summary>
        /// Registers nine entries. Only GroupInsertion and BtnInsertExcelTemplates are declared in
        /// this class. The library split button, its default button, its menu and the icons,
        /// pictures, charts and maps buttons, seven members in all, are inherited.
        /// </summary>
        private void InitializeInsert()
        {
            // The key and the Id built by GroupInsertion are both "groupInsert", while the
            // property name is longer. Searching by Id finds the key, not the property.
            _dictInsert.Add("groupInsert", GroupInsertion);
            _dictInsert.Add("splitButtonLibrary", SplitButtonLibrary);
            _dictInsert.Add("btnDefaultLibrary", BtnDefaultLibrary);
            _dictInsert.Add("menuLibrary", MenuLibrary);
            _dictInsert.Add("btnInsertExcelTemplates", BtnInsertExcelTemplates);
            _dictInsert.Add("btnInsertIcons", BtnInsertIcons);
            _dictInsert.Add("btnInsertPictures", BtnInsertPictures);
            _dictInsert.Add("btnInsertCharts", BtnInsertCharts);
            _dictInsert.Add("btnInsertMaps", BtnInsertMaps);
        }

        /// <summary>
        /// Registers ten entries, all declared in this class. The copy and paste dimension buttons
        /// come first, followed by the chart split button, its default button, its menu and four
        /// chart-creation buttons.
        /// </summary>
        private void InitializeCharts()
        {
            _dictCharts.Add("groupCharts", GroupCharts);
            _dictCharts.Add("btnCopyChartDimensionsExcel", BtnCopyChartDimensionsExcel);
            _dictCharts.Add("btnPasteChartDimensionsExcel", BtnPasteChartDimensionsExcel);
            _dictCharts.Add("splitButtonCharts", SplitButtonCharts);
            _dictCharts.Add("btnDefaultCharts", BtnDefaultCharts);
            _dictCharts.Add("menuCharts", MenuCharts);
            _dictCharts.Add("btnCreateMekkoChart", BtnCreateMekkoChart);
            _dictCharts.Add("btnCreateSankeyChart", BtnCreateSankeyChart);
            _dictCharts.Add("btnCreateWaterfallChart", BtnCreateWaterfallChart);
            _dictCharts.Add("btnCreateTornadoChart", BtnCreateTornadoChart);
        }

        /// <summary>
        /// Registers eleven entries in two runs, one for swap and one for flip. Each run starts
        /// with a split button, its default button and its menu, then lists its buttons;
        /// BtnTranspose follows BtnSwapFormat in the swap run.
        /// </summary>
        private void InitializeMove()
        {
            _dictMove.Add("groupMove", GroupMove);
            _dictMove.Add("splitButtonSwap", SplitButtonSwap);
            _dictMove.Add("btnDefaultSwap", BtnDefaultSwap);
            _dictMove.Add("menuSwap", MenuSwap);
            _dictMove.Add("btnSwapFormat", BtnSwapFormat);
            _dictMove.Add("btnTranspose", BtnTranspose);
            _dictMove.Add("splitButtonFlip", SplitButtonFlip);
            _dictMove.Add("btnDefaultFlip", BtnDefaultFlip);
            _dictMove.Add("menuFlip", MenuFlip);
            _dictMove.Add("btnFlipVertically", BtnFlipVertically);
            _dictMove.Add("btnFlipHorizontally", BtnFlipHorizontally);
        }

        /// <summary>
        /// Registers four entries with no split button or menu. Each of the three buttons carries
        /// its own keytip.
        /// </summary>
        private void InitializeMerge()
        {
            _dictMerge.Add("groupMerge", GroupMerge);
            _dictMerge.Add("btnCenterAcrossSelection", BtnCenterAcrossSelection);
            _dictMerge.Add("btnMergedCellsManager", BtnMergedCellsManager);
            _dictMerge.Add("btnConcatenate", BtnConcatenate);
        }

        /// <summary>
        /// Registers fourteen entries: the group, five for the characters run (split, default,
        /// menu, add, remove) and eight for the case run (split, default, menu and five case
        /// buttons).
        /// </summary>
        private void InitializeText()
        {
            _dictText.Add("groupText", GroupText);
            _dictText.Add("splitButtonCharacters", SplitButtonCharacters);
            _dictText.Add("btnDefaultCharacters", BtnDefaultCharacters);
            _dictText.Add("menuCharacters", MenuCharacters);
            _dictText.Add("btnCharactersAdd", BtnCharactersAdd);
            _dictText.Add("btnCharactersRemove", BtnCharactersRemove);
            _dictText.Add("splitButtonCase", SplitButtonCase);
            _dictText.Add("btnDefaultCase", BtnDefaultCase);
            _dictText.Add("menuCase", MenuCase);
            _dictText.Add("btnCaseSentence", BtnCaseSentence);
            _dictText.Add("btnCaseLower", BtnCaseLower);
            _dictText.Add("btnCaseUpper", BtnCaseUpper);
            _dictText.Add("btnCaseProper", BtnCaseProper);
            _dictText.Add("btnToggleCase", BtnToggleCase);
        }

        /// <summary>
        /// Registers twenty-seven entries, the largest section. They are the group, a nine-entry
        /// number run, a seven-entry currency run, three border buttons and a seven-entry date run.
        /// The border buttons stand on their own between the currency and date runs.
        /// </summary>
        private void InitializeFormat()
        {
            _dictFormat.Add("groupFormat", GroupFormat);
            _dictFormat.Add("splitButtonFormatNumbers", SplitButtonFormatNumbers);
            _dictFormat.Add("btnDefaultFormatNumbers", BtnDefaultFormatNumbers);
            _dictFormat.Add("menuFormatNumbers", MenuFormatNumbers);
            _dictFormat.Add("btnFormatAsNumbers", BtnFormatAsNumbers);
            _dictFormat.Add("btnFormatAsThousands", BtnFormatAsThousands);
            _dictFormat.Add("btnFormatAsMillions", BtnFormatAsMillions);
            _dictFormat.Add("btnFormatAsBillions", BtnFormatAsBillions);
            _dictFormat.Add("btnFormatAsPercentagePoints", BtnFormatAsPercentagePoints);
            _dictFormat.Add("btnFormatAsPercentageBasePoints", BtnFormatAsPercentageBasePoints);
            _dictFormat.Add("splitButtonFormatCurrency", SplitButtonFormatCurrency);
            _dictFormat.Add("btnDefaultFormatCurrency", BtnDefaultFormatCurrency);
            _dictFormat.Add("menuFormatCurrency", MenuFormatCurrency);
            _dictFormat.Add("btnFormatCurrency", BtnFormatCurrency);
            _dictFormat.Add("btnFormatCurrencyAsThousands", BtnFormatCurrencyAsThousands);
            _dictFormat.Add("btnFormatCurrencyAsMillions", BtnFormatCurrencyAsMillions);
            _dictFormat.Add("btnFormatCurrencyAsBillions", BtnFormatCurrencyAsBillions);
            _dictFormat.Add("btnVerticalBorders", BtnVerticalBorders);
            _dictFormat.Add("btnHorizontalBorders", BtnHorizontalBorders);
            _dictFormat.Add("btnAllBorders", BtnAllBorders);
            _dictFormat.Add("splitButtonFormatDate", SplitButtonFormatDate);
            _dictFormat.Add("btnDefaultFormatDate", BtnDefaultFormatDate);
            _dictFormat.Add("menuFormatDate", MenuFormatDate);
            _dictFormat.Add("btnFormatDateAsYyyyMmDd", BtnFormatDateAsYyyyMmDd);
            _dictFormat.Add("btnFormatDateAsDdMmYyyy", BtnFormatDateAsDdMmYyyy);
            _dictFormat.Add("btnFormatDateAsMmDdYyyy", BtnFormatDateAsMmDdYyyy);
            _dictFormat.Add("btnFormatDateAsLongDate", BtnFormatDateAsLongDate);
        }

        /// <summary>
        /// Registers thirteen entries: the group, the select split button with its default button
        /// and menu, seven select buttons, then BtnShowAllCells and BtnCreateLinkedPicture.
        /// </summary>
        private void InitializeCells()
        {
            _dictCells.Add("groupCells", GroupCells);
            _dictCells.Add("splitButtonSelect", SplitButtonSelect);
            _dictCells.Add("btnDefaultSelect", BtnDefaultSelect);
            _dictCells.Add("menuSelect", MenuSelect);
            _dictCells.Add("btnSelectBold", BtnSelectBold);
            _dictCells.Add("btnSelectItalic", BtnSelectItalic);
            _dictCells.Add("btnSelectUnderline", BtnSelectUnderline);
            _dictCells.Add("btnSelectVisible", BtnSelectVisible);
            _dictCells.Add("btnSelectTextColor", BtnSelectTextColor);
            _dictCells.Add("btnSelectFillColor", BtnSelectFillColor);
            _dictCells.Add("btnSelectMergedCells", BtnSelectMergedCells);
            _dictCells.Add("btnShowAllCells", BtnShowAllCells);
            _dictCells.Add("btnCreateLinkedPicture", BtnCreateLinkedPicture);
        }

        /// <summary>
        /// Registers three entries, the group and two buttons, both with keytips.
        /// </summary>
        private void InitializeClean()
        {
            _dictClean.Add("groupClean", GroupClean);
            _dictClean.Add("btnDeleteEmptyCells", BtnDeleteEmptyCells);
            _dictClean.Add("btnCleanFormulas", BtnCleanFormulas);
        }

        /// <summary>
        /// Registers three entries. The key "btnUnpivotTable" maps to the property BtnUnPivotTable,
        /// which differs from the key in casing.
        /// </summary>
        private void InitializeData()
        {
            _dictData.Add("groupData", GroupData);
            _dictData.Add("btnCopyPasteVisibleCells", BtnCopyPasteVisibleCells);
            _dictData.Add("btnUnpivotTable", BtnUnPivotTable);
        }

        /// <summary>
        /// Registers the group and three toggle buttons. These toggles use the callback name
        /// "OnToggleButtonClicked", not "OnButtonClicked".
        /// </summary>
        private void InitializePreferences()
        {
            _dictPreferences.Add("groupPreferences", GroupPreferences);
            _dictPreferences.Add("btnPointerOnOff", BtnPointerOnOff);
            _dictPreferences.Add("btnAutoFitOnOff", BtnAutoFitOnOff);
            _dictPreferences.Add("btnCalendarOnOff", BtnCalendarOnOff);
        }

        /// <summary>
        /// Registers six entries: three RibbonButtonInGroup buttons, one toggle and one
        /// RibbonClassicButton after the group.
        /// </summary>
        private void InitializeFormulas()
        {
            _dictFormulas.Add("groupFormulas", GroupFormulas);
            _dictFormulas.Add("btnChangeAbsoluteRelative", BtnChangeAbsoluteRelative);
            _dictFormulas.Add("btnCalculateSelection", BtnCalculateSelection);
            _dictFormulas.Add("btnAdvancedFunctions", BtnAdvancedFunctions);
            _dictFormulas.Add("btnEditDirectlyInCells", BtnEditDirectlyInCells);
            _dictFormulas.Add("btnPasteExactFormula", BtnPasteExactFormula);
        }

        /// <summary>
        /// Registers twelve entries. These include two menu separators and BtnTabExplorer, which is
        /// inherited rather than declared here. The key "btnFileSendAsAttachment" maps to the
        /// property FileSendAsAttachment, whose name lacks the Btn prefix; the Id it sets still
        /// matches the key.
        /// </summary>
        private void InitializeFile()
        {
            _dictFile.Add("groupFile", GroupFile);
            _dictFile.Add("splitButtonSaveAndSend", SplitButtonSaveAndSend);
            _dictFile.Add("btnDefaultSaveAndSend", BtnDefaultSaveAndSend);
            _dictFile.Add("menuSaveAndSend", MenuSaveAndSend);
            _dictFile.Add("menuSeparatorSaveAndSendWorkbook", MenuSeparatorSaveAndSendWorkbook);
            _dictFile.Add("btnFileSendAsAttachment", FileSendAsAttachment);
            _dictFile.Add("btnFileSaveWorkbook", BtnFileSaveWorkbook);
            _dictFile.Add("btnRenameWorkbook", BtnRenameWorkbook);
            _dictFile.Add("menuSeparatorPassword", MenuSeparatorPassword);
            _dictFile.Add("btnSetPassword", BtnSetPassword);
            _dictFile.Add("btnRemovePassword", BtnRemovePassword);
            _dictFile.Add("btnTabExplorer", BtnTabExplorer);
        }

        #endregion

        #region Property Definitions

        // Help

        private RibbonGroup GroupHelp
        {
            // Each read builds a new group. InitializeHelp reads it once, so the stored group is
            // that instance. Label, screentip and supertip come from the Excel resource classes
            // under members named like the Id. GetImage is a lambda that only returns a file name
            // when invoked; nothing here checks that the file exists.
            get
            {
                RibbonGroup item = new RibbonGroup
                {
                    Id = "groupHelp",
                    GetLabel = RibbonConstantsLabelsExcel.groupHelp,
                    GetScreentip = RibbonConstantsScreentipExcel.groupHelp,
                    GetSupertip = RibbonConstantsSupertipExcel.groupHelp,
                    GetImage = () => "Information.png"
                };

                // Every getter in this class ends by passing its new control through
                // InitializeProperties and returning that result. The call runs after the object
                // initializer, so it sees the Id and other values already set above.
                return InitializeProperties(item);
            }
        }

        // --- SplitButton

        protected RibbonSplitButton SplitButtonHelp
        {
            // Only an Id and the keytip "HI" are set. Label, tips and image for this run sit on
            // BtnDefaultHelp. Here InitializeProperties wraps the constructor inline and its
            // result goes through a local before being returned.
            get
            {
                RibbonSplitButton splitButtonHelp = InitializeProperties(new RibbonSplitButtonInGroup
                {
                    Id = "splitButtonHelp",
                    Keytip = "HI"
                });
                return splitButtonHelp;
            }
        }

        // btnDefault

        protected RibbonButton BtnDefaultHelp
        {
            get
            {
                // Each split button's default entry in this class is a RibbonSplitDefaultButton.
                // It shows Find_Blue.png, the same file as BtnFind, so replacing that image
                // changes both controls.
                RibbonSplitDefaultButton btnDefaultHelp = new RibbonSplitDefaultButton
                {
                    Id = "btnDefaultHelp",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnDefaultHelp,
                    GetScreentip = RibbonConstantsScreentipExcel.btnDefaultHelp,
                    GetSupertip = RibbonConstantsSupertipExcel.btnDefaultHelp,
                    GetImage = () => "Find_Blue.png"
                };
                return InitializeProperties(btnDefaultHelp);
            }
        }

        // Menu

        protected RibbonMenu MenuHelp
        {
            get
            {
                // Menus here get an Id, a screentip and a supertip, but no label, image or
                // callback name. No child controls are attached to the menu in this code.
                RibbonMenu menuHelp = InitializeProperties(new RibbonMenu
                {
                    Id = "menuHelp",
                    GetScreentip = RibbonConstantsScreentipExcel.menuHelp,
                    GetSupertip = RibbonConstantsSupertipExcel.menuHelp,
                });
                return menuHelp;
            }
        }
        private RibbonButton BtnFind
        {
            get
            {
                // Plain buttons are RibbonClassicButton and all name the callback
                // "OnButtonClicked". Because that name is shared, the Id is the only value here
                // that tells one button from another when the callback fires. No keytip is set.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFind",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFind,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFind,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFind,
                    GetImage = () => "Find_Blue.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnExcelShortcuts
        {
            get
            {
                // One of the four controls in this class that set IsFreeVersionCompatible to true;
                // BtnFind just above leaves it at its default. It has no keytip.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnExcelShortcuts",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnExcelShortcuts,
                    GetScreentip = RibbonConstantsScreentipExcel.btnExcelShortcuts,
                    GetSupertip = RibbonConstantsSupertipExcel.btnExcelShortcuts,
                    GetImage = () => "HelpKeyboardShortcuts.png",
                    IsFreeVersionCompatible = true
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // Insert

        private RibbonGroup GroupInsertion
        {
            get
            {
                // AutoScale is set to false here and in GroupCharts only; every other group in
                // this class leaves it at its default. The resource members follow the Id
                // "groupInsert", not the property name.
                RibbonGroup item = new RibbonGroup
                {
                    Id = "groupInsert",
                    GetLabel = RibbonConstantsLabelsExcel.groupInsert,
                    GetScreentip = RibbonConstantsScreentipExcel.groupInsert,
                    GetSupertip = RibbonConstantsSupertipExcel.groupInsert,
                    AutoScale = false,
                    GetImage = () => "ShapesInsertGallery.png"
                };

                return InitializeProperties(item);
            }
        }

        private RibbonButton BtnInsertExcelTemplates
        {
            get
            {
                // The only insert button declared in this class, the rest of the insert section
                // being inherited. It is flagged IsFreeVersionCompatible and uses Library.png,
                // with no keytip.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnInsertExcelTemplates",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnInsertExcelTemplates,
                    GetScreentip = RibbonConstantsScreentipExcel.btnInsertExcelTemplates,
                    GetSupertip = RibbonConstantsSupertipExcel.btnInsertExcelTemplates,
                    GetImage = () => "Library.png",
                    IsFreeVersionCompatible = true
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // Charts

        private RibbonGroup GroupCharts
        {
            get
            {
                // Like GroupInsertion, it sets AutoScale to false. Its image RulerShowHide.png is
                // also used by BtnCopyChartDimensionsExcel.
                RibbonGroup item = new RibbonGroup
                {
                    Id = "groupCharts",
                    GetLabel = RibbonConstantsLabelsExcel.groupCharts,
                    GetScreentip = RibbonConstantsScreentipExcel.groupCharts,
                    GetSupertip = RibbonConstantsSupertipExcel.groupCharts,
                    AutoScale = false,
                    GetImage = () => "RulerShowHide.png"
                };

                return InitializeProperties(item);
            }
        }

        private RibbonButton BtnCopyChartDimensionsExcel
        {
            get
            {
                // The Id, the resource member names and the property all end in "Excel", so a
                // search for the shorter name misses them. Keytip "CD" is taken; the paste button
                // below uses "PD".
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCopyChartDimensionsExcel",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCopyChartDimensionsExcel,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCopyChartDimensionsExcel,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCopyChartDimensionsExcel,
                    GetImage = () => "RulerShowHide.png",
                    Keytip = "CD"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnPasteChartDimensionsExcel
        {
            get
            {
                // It uses its own image, PasteChartDimension.png, while the copy button shares the
                // group's image. Keytip "PD".
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnPasteChartDimensionsExcel",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnPasteChartDimensionsExcel,
                    GetScreentip = RibbonConstantsScreentipExcel.btnPasteChartDimensionsExcel,
                    GetSupertip = RibbonConstantsSupertipExcel.btnPasteChartDimensionsExcel,
                    GetImage = () => "PasteChartDimension.png",
                    Keytip = "PD"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // --- SplitButton

        protected RibbonSplitButton SplitButtonCharts
        {
            get
            {
                // Only the Id and keytip "CI" are set. The label, tips and image for this run are
                // on BtnDefaultCharts. It is a RibbonSplitButtonInGroup, like the help, swap,
                // flip, characters and case split buttons.
                RibbonSplitButton splitButtonCharts = InitializeProperties(new RibbonSplitButtonInGroup
                {
                    Id = "splitButtonCharts",
                    Keytip = "CI"
                });
                return splitButtonCharts;
            }
        }

        // btnDefault

        protected RibbonButton BtnDefaultCharts
        {
            get
            {
                // It shows CreateMekko.png, the same file as BtnCreateMekkoChart, so both change
                // together if that image is replaced.
                RibbonSplitDefaultButton btnDefaultCharts = new RibbonSplitDefaultButton
                {
                    Id = "btnDefaultCharts",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnDefaultCharts,
                    GetScreentip = RibbonConstantsScreentipExcel.btnDefaultCharts,
                    GetSupertip = RibbonConstantsSupertipExcel.btnDefaultCharts,
                    GetImage = () => "CreateMekko.png"
                };
                return InitializeProperties(btnDefaultCharts);
            }
        }

        // Menu

        protected RibbonMenu MenuCharts
        {
            get
            {
                // It gets an Id and two tips only. The chart-creation buttons are registered as
                // separate entries in InitializeCharts.
                RibbonMenu menuCharts = InitializeProperties(new RibbonMenu
                {
                    Id = "menuCharts",
                    GetScreentip = RibbonConstantsScreentipExcel.menuCharts,
                    GetSupertip = RibbonConstantsSupertipExcel.menuCharts,
                });
                return menuCharts;
            }
        }
        private RibbonButton BtnCreateMekkoChart
        {
            get
            {
                // None of the four chart-creation buttons sets a keytip or
                // IsFreeVersionCompatible. Each gets the shared "OnButtonClicked" callback and is
                // told apart only by its Id.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCreateMekkoChart",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCreateMekkoChart,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCreateMekkoChart,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCreateMekkoChart,
                    GetImage = () => "CreateMekko.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnCreateSankeyChart
        {
            get
            {
                // The lambda returns the constant name CreateSankey.png each time it is invoked.
                // The Id and the three resource members all use the name "btnCreateSankeyChart".
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCreateSankeyChart",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCreateSankeyChart,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCreateSankeyChart,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCreateSankeyChart,
                    GetImage = () => "CreateSankey.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnCreateWaterfallChart
        {
            get
            {
                // Its image file, Waterfall.png, does not follow the CreateXxx naming of the Mekko
                // and Sankey images. It sets no keytip.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCreateWaterfallChart",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCreateWaterfallChart,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCreateWaterfallChart,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCreateWaterfallChart,
                    GetImage = () => "Waterfall.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnCreateTornadoChart
        {
            get
            {
                // Last of the four chart-creation buttons; its image is Tornado.png. As with the
                // others, no keytip is set, so only the split button's "CI" reaches this run by
                // keyboard among the controls defined here.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCreateTornadoChart",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCreateTornadoChart,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCreateTornadoChart,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCreateTornadoChart,
                    GetImage = () => "Tornado.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // Move

        private RibbonGroup GroupMove
        {
            get
            {
                // CircularReferences.png is also returned by BtnDefaultSwap, so the group and the
                // swap default button share one image file.
                RibbonGroup item = new RibbonGroup
                {
                    Id = "groupMove",
                    GetLabel = RibbonConstantsLabelsExcel.groupMove,
                    GetScreentip = RibbonConstantsScreentipExcel.groupMove,
                    GetSupertip = RibbonConstantsSupertipExcel.groupMove,
                    GetImage = () => "CircularReferences.png"
                };

                return InitializeProperties(item);
            }
        }

        // --- SplitButton

        protected RibbonSplitButton SplitButtonSwap
        {
            get
            {
                // Only an Id and keytip "SW" are set. The local keeps the name splitButtonCharts;
                // it exists only inside this getter.
                RibbonSplitButton splitButtonCharts = InitializeProperties(new RibbonSplitButtonInGroup
                {
                    Id = "splitButtonSwap",
                    Keytip = "SW"
                });
                return splitButtonCharts;
            }
        }

        // btnDefault

        protected RibbonButton BtnDefaultSwap
        {
            get
            {
                // The swap run's default button reuses the group's CircularReferences.png rather
                // than Swap_Format.png from BtnSwapFormat.
                RibbonSplitDefaultButton btnDefaultSwap = new RibbonSplitDefaultButton
                {
                    Id = "btnDefaultSwap",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnDefaultSwap,
                    GetScreentip = RibbonConstantsScreentipExcel.btnDefaultSwap,
                    GetSupertip = RibbonConstantsSupertipExcel.btnDefaultSwap,
                    GetImage = () => "CircularReferences.png"
                };
                return InitializeProperties(btnDefaultSwap);
            }
        }

        // Menu

        protected RibbonMenu MenuSwap
        {
            get
            {
                // It carries an Id and tips only, with no label or callback name.
                RibbonMenu menuSwap = InitializeProperties(new RibbonMenu
                {
                    Id = "menuSwap",
                    GetScreentip = RibbonConstantsScreentipExcel.menuSwap,
                    GetSupertip = RibbonConstantsSupertipExcel.menuSwap,
                });
                return menuSwap;
            }
        }
        private RibbonButton BtnSwapFormat
        {
            get
            {
                // No keytip is set. Its image, Swap_Format.png, is not used by any other control
                // in this class.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnSwapFormat",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnSwapFormat,
                    GetScreentip = RibbonConstantsScreentipExcel.btnSwapFormat,
                    GetSupertip = RibbonConstantsSupertipExcel.btnSwapFormat,
                    GetImage = () => "Swap_Format.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnTranspose
        {
            get
            {
                // Keytip "TR". It is the only Move control outside the two split buttons that sets
                // a keytip.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnTranspose",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnTranspose,
                    GetScreentip = RibbonConstantsScreentipExcel.btnTranspose,
                    GetSupertip = RibbonConstantsSupertipExcel.btnTranspose,
                    GetImage = () => "Transpose.png",
                    Keytip = "TR"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // --- SplitButton

        protected RibbonSplitButton SplitButtonFlip
        {
            get
            {
                // Only an Id and keytip "FL" are set. The local name is reused from
                // SplitButtonCharts and affects nothing beyond this getter.
                RibbonSplitButton splitButtonCharts = InitializeProperties(new RibbonSplitButtonInGroup
                {
                    Id = "splitButtonFlip",
                    Keytip = "FL"
                });
                return splitButtonCharts;
            }
        }

        // btnDefault

        protected RibbonButton BtnDefaultFlip
        {
            get
            {
                // It returns Flip_vertically.png, the same file as BtnFlipVertically.
                RibbonSplitDefaultButton btnDefaultFlip = new RibbonSplitDefaultButton
                {
                    Id = "btnDefaultFlip",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnDefaultFlip,
                    GetScreentip = RibbonConstantsScreentipExcel.btnDefaultFlip,
                    GetSupertip = RibbonConstantsSupertipExcel.btnDefaultFlip,
                    GetImage = () => "Flip_vertically.png"
                };
                return InitializeProperties(btnDefaultFlip);
            }
        }

        // Menu

        protected RibbonMenu MenuFlip
        {
            get
            {
                // It carries an Id and tips only; the flip buttons are separate entries.
                RibbonMenu menuFlip = InitializeProperties(new RibbonMenu
                {
                    Id = "menuFlip",
                    GetScreentip = RibbonConstantsScreentipExcel.menuFlip,
                    GetSupertip = RibbonConstantsSupertipExcel.menuFlip,
                });
                return menuFlip;
            }
        }
        private RibbonButton BtnFlipVertically
        {
            get
            {
                // No keytip is set, and it shares its image with BtnDefaultFlip. The Id
                // "btnFlipVertically" is the key used in InitializeMove.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFlipVertically",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFlipVertically,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFlipVertically,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFlipVertically,
                    GetImage = () => "Flip_vertically.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnFlipHorizontally
        {
            get
            {
                // The last Move entry. Its image, Flip_horizontally.png, is used only here, and it
                // sets no keytip.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFlipHorizontally",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFlipHorizontally,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFlipHorizontally,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFlipHorizontally,
                    GetImage = () => "Flip_horizontally.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // Merge

        private RibbonGroup GroupMerge
        {
            get
            {
                // CenterAcrossSelection.png is also used by BtnCenterAcrossSelection. The group
                // has no split button, so its three buttons are registered directly after it.
                RibbonGroup item = new RibbonGroup
                {
                    Id = "groupMerge",
                    GetLabel = RibbonConstantsLabelsExcel.groupMerge,
                    GetScreentip = RibbonConstantsScreentipExcel.groupMerge,
                    GetSupertip = RibbonConstantsSupertipExcel.groupMerge,
                    GetImage = () => "CenterAcrossSelection.png"
                };

                return InitializeProperties(item);
            }
        }
        private RibbonButton BtnCenterAcrossSelection
        {
            get
            {
                // Keytip "CA". It shares its image with the merge group.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCenterAcrossSelection",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCenterAcrossSelection,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCenterAcrossSelection,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCenterAcrossSelection,
                    GetImage = () => "CenterAcrossSelection.png",
                    Keytip = "CA"
                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnMergedCellsManager
        {
            get
            {
                // Keytip "MC". Its image is UnmergeCells.png, not a file named after the Id.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnMergedCellsManager",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnMergedCellsManager,
                    GetScreentip = RibbonConstantsScreentipExcel.btnMergedCellsManager,
                    GetSupertip = RibbonConstantsSupertipExcel.btnMergedCellsManager,
                    GetImage = () => "UnmergeCells.png",
                    Keytip = "MC"
                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnConcatenate
        {
            get
            {
                // Keytip "CO", the last of the three merge keytips.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnConcatenate",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnConcatenate,
                    GetScreentip = RibbonConstantsScreentipExcel.btnConcatenate,
                    GetSupertip = RibbonConstantsSupertipExcel.btnConcatenate,
                    GetImage = () => "Concatenate.png",
                    Keytip = "CO"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // Text

        private RibbonGroup GroupText
        {
            get
            {
                // Characters_Add.png is returned by three controls: this group,
                // BtnDefaultCharacters and BtnCharactersAdd.
                RibbonGroup item = new RibbonGroup
                {
                    Id = "groupText",
                    GetLabel = RibbonConstantsLabelsExcel.groupText,
                    GetScreentip = RibbonConstantsScreentipExcel.groupText,
                    GetSupertip = RibbonConstantsSupertipExcel.groupText,
                    GetImage = () => "Characters_Add.png"
                };

                return InitializeProperties(item);
            }
        }

        // --- SplitButton

        protected RibbonSplitButton SplitButtonCharacters
        {
            get
            {
                // Only an Id and keytip "CH" are set. It is a protected RibbonSplitButtonInGroup,
                // like the other text split button.
                RibbonSplitButton splitButtonCharacters = InitializeProperties(new RibbonSplitButtonInGroup
                {
                    Id = "splitButtonCharacters",
                    Keytip = "CH"
                });
                return splitButtonCharacters;
            }
        }

        // btnDefault

        protected RibbonButton BtnDefaultCharacters
        {
            get
            {
                // It shares Characters_Add.png with the group and with the add button.
                RibbonSplitDefaultButton btnDefaultCharacters = new RibbonSplitDefaultButton
                {
                    Id = "btnDefaultCharacters",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnDefaultCharacters,
                    GetScreentip = RibbonConstantsScreentipExcel.btnDefaultCharacters,
                    GetSupertip = RibbonConstantsSupertipExcel.btnDefaultCharacters,
                    GetImage = () => "Characters_Add.png"
                };
                return InitializeProperties(btnDefaultCharacters);
            }
        }

        // Menu

        protected RibbonMenu MenuCharacters
        {
            get
            {
                // It carries an Id and tips only, with no label, image or callback name.
                RibbonMenu menuCharacters = InitializeProperties(new RibbonMenu
                {
                    Id = "menuCharacters",
                    GetScreentip = RibbonConstantsScreentipExcel.menuCharacters,
                    GetSupertip = RibbonConstantsSupertipExcel.menuCharacters,
                });
                return menuCharacters;
            }
        }
        private RibbonButton BtnCharactersAdd
        {
            get
            {
                // It sets no keytip. Its Id, key and resource members all use "btnCharactersAdd".
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCharactersAdd",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCharactersAdd,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCharactersAdd,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCharactersAdd,
                    GetImage = () => "Characters_Add.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnCharactersRemove
        {
            get
            {
                // Characters_Remove.png is used only here. No keytip is set.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCharactersRemove",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCharactersRemove,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCharactersRemove,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCharactersRemove,
                    GetImage = () => "Characters_Remove.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // --- SplitButton

        protected RibbonSplitButton SplitButtonCase
        {
            get
            {
                // Only an Id and keytip "CC" are set. The label, tips and image for the case run
                // are on BtnDefaultCase.
                RibbonSplitButton splitButtonCharts = InitializeProperties(new RibbonSplitButtonInGroup
                {
                    Id = "splitButtonCase",
                    Keytip = "CC"
                });
                return splitButtonCharts;
            }
        }

        // btnDefault

        protected RibbonButton BtnDefaultCase
        {
            get
            {
                // Change_case.png appears only here. This is the only control in the case run that
                // has an image.
                RibbonSplitDefaultButton btnDefaultCase = new RibbonSplitDefaultButton
                {
                    Id = "btnDefaultCase",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnDefaultCase,
                    GetScreentip = RibbonConstantsScreentipExcel.btnDefaultCase,
                    GetSupertip = RibbonConstantsSupertipExcel.btnDefaultCase,
                    GetImage = () => "Change_case.png"
                };
                return InitializeProperties(btnDefaultCase);
            }
        }

        // Menu

        protected RibbonMenu MenuCase
        {
            get
            {
                // It carries an Id and tips only. The five case buttons that follow in
                // InitializeText are registered as separate entries.
                RibbonMenu menuCase = InitializeProperties(new RibbonMenu
                {
                    Id = "menuCase",
                    GetScreentip = RibbonConstantsScreentipExcel.menuCase,
                    GetSupertip = RibbonConstantsSupertipExcel.menuCase,
                });
                return menuCase;
            }
        }
        private RibbonButton BtnCaseSentence
        {
            get
            {
                // None of the five case buttons sets GetImage or a keytip, so each keeps whatever
                // default the control type gives for those. Only the Id, the callback name and the
                // text sources are set.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCaseSentence",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCaseSentence,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCaseSentence,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCaseSentence
                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnCaseLower
        {
            get
            {
                // Built the same way as BtnCaseSentence, with no image or keytip. It is told apart
                // from the other case buttons only by the Id "btnCaseLower".
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCaseLower",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCaseLower,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCaseLower,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCaseLower
                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnCaseUpper
        {
            get
            {
                // No image or keytip. The Id and all three resource members use "btnCaseUpper".
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCaseUpper",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCaseUpper,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCaseUpper,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCaseUpper
                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnCaseProper
        {
            get
            {
                // No image or keytip. It is registered under "btnCaseProper" in InitializeText.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCaseProper",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCaseProper,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCaseProper,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCaseProper
                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnToggleCase
        {
            get
            {
                // Last of the five case buttons and the last Text entry. Its Id starts with
                // "btnToggle" rather than "btnCase", so a search for "btnCase" misses it.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnToggleCase",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnToggleCase,
                    GetScreentip = RibbonConstantsScreentipExcel.btnToggleCase,
                    GetSupertip = RibbonConstantsSupertipExcel.btnToggleCase
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // Format

        private RibbonGroup GroupFormat
        {
            get
            {
                // CalculatedNumber.png is also used by BtnDefaultFormatNumbers.
                RibbonGroup item = new RibbonGroup
                {
                    Id = "groupFormat",
                    GetLabel = RibbonConstantsLabelsExcel.groupFormat,
                    GetScreentip = RibbonConstantsScreentipExcel.groupFormat,
                    GetSupertip = RibbonConstantsSupertipExcel.groupFormat,
                    GetImage = () => "CalculatedNumber.png"
                };

                return InitializeProperties(item);
            }
        }
        private RibbonSplitButton SplitButtonFormatNumbers
        {
            get
            {
                // It uses RibbonSplitButton, not RibbonSplitButtonInGroup, and it is private. The
                // same holds for the currency, date, select and save-and-send split buttons, while
                // the help, chart, move and text split buttons are protected and use the InGroup
                // type. Keytip "FN".
                RibbonSplitButton splitButtonCharacters = InitializeProperties(new RibbonSplitButton
                {
                    Id = "splitButtonFormatNumbers",
                    Keytip = "FN"
                });
                return splitButtonCharacters;
            }
        }
        private RibbonButton BtnDefaultFormatNumbers
        {
            get
            {
                // It shares CalculatedNumber.png with the format group.
                RibbonSplitDefaultButton btnDefaultFormatNumbers = new RibbonSplitDefaultButton
                {
                    Id = "btnDefaultFormatNumbers",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnDefaultFormatNumbers,
                    GetScreentip = RibbonConstantsScreentipExcel.btnDefaultFormatNumbers,
                    GetSupertip = RibbonConstantsSupertipExcel.btnDefaultFormatNumbers,
                    GetImage = () => "CalculatedNumber.png"
                };
                return InitializeProperties(btnDefaultFormatNumbers);
            }
        }
        private RibbonMenu MenuFormatNumbers
        {
            get
            {
                // Unlike the menus in the earlier sections, this one is private. It carries an Id
                // and tips only.
                RibbonMenu menuFormatNumbers = InitializeProperties(new RibbonMenu
                {
                    Id = "menuFormatNumbers",
                    GetScreentip = RibbonConstantsScreentipExcel.menuFormatNumbers,
                    GetSupertip = RibbonConstantsSupertipExcel.menuFormatNumbers,
                });
                return menuFormatNumbers;
            }
        }
        private RibbonButton BtnFormatAsNumbers
        {
            get
            {
                // None of the six number-format buttons sets an image or a keytip. They differ
                // only in Id and in the resource members named after it.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFormatAsNumbers",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFormatAsNumbers,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFormatAsNumbers,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFormatAsNumbers
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnFormatAsThousands
        {
            get
            {
                // No image or keytip. It is registered under "btnFormatAsThousands".
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFormatAsThousands",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFormatAsThousands,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFormatAsThousands,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFormatAsThousands
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnFormatAsMillions
        {
            get
            {
                // Built the same way as the other number-format buttons; only the Id and resource
                // members change.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFormatAsMillions",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFormatAsMillions,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFormatAsMillions,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFormatAsMillions
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnFormatAsBillions
        {
            get
            {
                // No image or keytip. Its Id ends in "Billions", and the resource members follow
                // it.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFormatAsBillions",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFormatAsBillions,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFormatAsBillions,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFormatAsBillions
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        /// <summary>
        /// No image or keytip. It is registered right after the billions button in
        /// InitializeFormat.
        /// </summary>
        private RibbonButton BtnFormatAsPercentagePoints
        {
            get
            {
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFormatAsPercentagePoints",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFormatAsPercentagePoints,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFormatAsPercentagePoints,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFormatAsPercentagePoints
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        /// <summary>
        /// Last of the six number-format buttons. The Id "btnFormatAsPercentageBasePoints" is the
        /// longest key in the format section.
        /// </summary>
        private RibbonButton BtnFormatAsPercentageBasePoints
        {
            get
            {
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFormatAsPercentageBasePoints",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFormatAsPercentageBasePoints,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFormatAsPercentageBasePoints,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFormatAsPercentageBasePoints
                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonSplitButton SplitButtonFormatCurrency
        {
            get
            {
                // Only an Id and keytip "FC" are set. The local is named after characters but
                // holds the currency split button.
                RibbonSplitButton splitButtonCharacters = InitializeProperties(new RibbonSplitButton
                {
                    Id = "splitButtonFormatCurrency",
                    Keytip = "FC"
                });
                return splitButtonCharacters;
            }
        }
        private RibbonButton BtnDefaultFormatCurrency
        {
            get
            {
                // CalculatedCurrency.png is used only here. None of the four currency buttons has
                // an image.
                RibbonSplitDefaultButton btnDefaultFormatCurrency = new RibbonSplitDefaultButton
                {
                    Id = "btnDefaultFormatCurrency",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnDefaultFormatCurrency,
                    GetScreentip = RibbonConstantsScreentipExcel.btnDefaultFormatCurrency,
                    GetSupertip = RibbonConstantsSupertipExcel.btnDefaultFormatCurrency,
                    GetImage = () => "CalculatedCurrency.png"
                };
                return InitializeProperties(btnDefaultFormatCurrency);
            }
        }
        private RibbonMenu MenuFormatCurrency
        {
            get
            {
                // It carries an Id and tips only. It is private, like the other format menus.
                RibbonMenu menuFormatCurrency = InitializeProperties(new RibbonMenu
                {
                    Id = "menuFormatCurrency",
                    GetScreentip = RibbonConstantsScreentipExcel.menuFormatCurrency,
                    GetSupertip = RibbonConstantsSupertipExcel.menuFormatCurrency,
                });
                return menuFormatCurrency;
            }
        }

        private RibbonButton BtnFormatCurrency
        {
            get
            {
                // The first of four currency buttons, none of which sets an image or a keytip. Its
                // Id lacks the "As" used by the other three.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFormatCurrency",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFormatCurrency,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFormatCurrency,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFormatCurrency
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnFormatCurrencyAsThousands
        {
            get
            {
                // No image or keytip. It is registered under "btnFormatCurrencyAsThousands".
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFormatCurrencyAsThousands",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFormatCurrencyAsThousands,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFormatCurrencyAsThousands,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFormatCurrencyAsThousands
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnFormatCurrencyAsMillions
        {
            get
            {
                // No image or keytip. Only the Id and resource members distinguish it from its
                // neighbours.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFormatCurrencyAsMillions",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFormatCurrencyAsMillions,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFormatCurrencyAsMillions,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFormatCurrencyAsMillions
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnFormatCurrencyAsBillions
        {
            get
            {
                // Last of the four currency buttons, registered just before the border buttons.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFormatCurrencyAsBillions",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFormatCurrencyAsBillions,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFormatCurrencyAsBillions,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFormatCurrencyAsBillions
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnVerticalBorders
        {
            get
            {
                // The three border buttons use keytips starting with "B" (BV, BH, BA) and each has
                // its own image. They are not part of any split button run.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnVerticalBorders",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnVerticalBorders,
                    GetScreentip = RibbonConstantsScreentipExcel.btnVerticalBorders,
                    GetSupertip = RibbonConstantsSupertipExcel.btnVerticalBorders,
                    GetImage = () => "VerticalBorders.png",
                    Keytip = "BV"
                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnHorizontalBorders
        {
            get
            {
                // Keytip "BH" and the image HorizontalBorders.png.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnHorizontalBorders",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnHorizontalBorders,
                    GetScreentip = RibbonConstantsScreentipExcel.btnHorizontalBorders,
                    GetSupertip = RibbonConstantsSupertipExcel.btnHorizontalBorders,
                    GetImage = () => "HorizontalBorders.png",
                    Keytip = "BH"
                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnAllBorders
        {
            get
            {
                // Keytip "BA". It is the last border entry before the date run.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnAllBorders",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnAllBorders,
                    GetScreentip = RibbonConstantsScreentipExcel.btnAllBorders,
                    GetSupertip = RibbonConstantsSupertipExcel.btnAllBorders,
                    GetImage = () => "AllBorders.png",
                    Keytip = "BA"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // Date format

        private RibbonSplitButton SplitButtonFormatDate
        {
            get
            {
                // Only an Id and keytip "FD" are set. The local name is reused from the characters
                // run and stays inside this getter.
                RibbonSplitButton splitButtonCharacters = InitializeProperties(new RibbonSplitButton
                {
                    Id = "splitButtonFormatDate",
                    Keytip = "FD"
                });
                return splitButtonCharacters;
            }
        }
        private RibbonButton BtnDefaultFormatDate
        {
            get
            {
                // FormatDate.png is used only here, even though the local variable is named after
                // currency. The Id, "btnDefaultFormatDate", is what is registered.
                RibbonSplitDefaultButton btnDefaultFormatCurrency = new RibbonSplitDefaultButton
                {
                    Id = "btnDefaultFormatDate",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnDefaultFormatDate,
                    GetScreentip = RibbonConstantsScreentipExcel.btnDefaultFormatDate,
                    GetSupertip = RibbonConstantsSupertipExcel.btnDefaultFormatDate,
                    GetImage = () => "FormatDate.png"
                };
                return InitializeProperties(btnDefaultFormatCurrency);
            }
        }
        private RibbonMenu MenuFormatDate
        {
            get
            {
                // It carries the Id "menuFormatDate" and two tips. The local name does not affect
                // the control.
                RibbonMenu menuFormatCurrency = InitializeProperties(new RibbonMenu
                {
                    Id = "menuFormatDate",
                    GetScreentip = RibbonConstantsScreentipExcel.menuFormatDate,
                    GetSupertip = RibbonConstantsSupertipExcel.menuFormatDate,
                });
                return menuFormatCurrency;
            }
        }
        private RibbonButton BtnFormatDateAsYyyyMmDd
        {
            get
            {
                // None of the four date-format buttons sets an image or a keytip. The Id spells
                // the pattern year, month, day with camel-case parts.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFormatDateAsYyyyMmDd",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFormatDateAsYyyyMmDd,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFormatDateAsYyyyMmDd,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFormatDateAsYyyyMmDd
                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnFormatDateAsDdMmYyyy
        {
            get
            {
                // No image or keytip. The day-month-year order is encoded only in the Id and
                // resource member names.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFormatDateAsDdMmYyyy",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFormatDateAsDdMmYyyy,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFormatDateAsDdMmYyyy,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFormatDateAsDdMmYyyy
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnFormatDateAsMmDdYyyy
        {
            get
            {
                // No image or keytip. It is registered under "btnFormatDateAsMmDdYyyy".
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFormatDateAsMmDdYyyy",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFormatDateAsMmDdYyyy,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFormatDateAsMmDdYyyy,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFormatDateAsMmDdYyyy
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnFormatDateAsLongDate
        {
            get
            {
                // Last entry of the format section. It follows the same pattern, with no image or
                // keytip.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFormatDateAsLongDate",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFormatDateAsLongDate,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFormatDateAsLongDate,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFormatDateAsLongDate
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // Cells

        private RibbonGroup GroupCells
        {
            get
            {
                // ObjectsSelect.png is also used by BtnDefaultSelect.
                RibbonGroup item = new RibbonGroup
                {
                    Id = "groupCells",
                    GetLabel = RibbonConstantsLabelsExcel.groupCells,
                    GetScreentip = RibbonConstantsScreentipExcel.groupCells,
                    GetSupertip = RibbonConstantsSupertipExcel.groupCells,
                    GetImage = () => "ObjectsSelect.png"
                };

                return InitializeProperties(item);
            }
        }

        // --- SplitButton

        private RibbonSplitButton SplitButtonSelect
        {
            get
            {
                // Only an Id and keytip "SC" are set. It is a private RibbonSplitButton.
                RibbonSplitButton splitButtonSelect = InitializeProperties(new RibbonSplitButton
                {
                    Id = "splitButtonSelect",
                    Keytip = "SC"
                });
                return splitButtonSelect;
            }
        }

        // btnDefault

        private RibbonButton BtnDefaultSelect
        {
            get
            {
                // It shares ObjectsSelect.png with the cells group.
                RibbonSplitDefaultButton btnDefaultSelect = new RibbonSplitDefaultButton
                {
                    Id = "btnDefaultSelect",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnDefaultSelect,
                    GetScreentip = RibbonConstantsScreentipExcel.btnDefaultSelect,
                    GetSupertip = RibbonConstantsSupertipExcel.btnDefaultSelect,
                    GetImage = () => "ObjectsSelect.png"
                };
                return InitializeProperties(btnDefaultSelect);
            }
        }

        // Menu

        private RibbonMenu MenuSelect
        {
            get
            {
                // It carries an Id and tips only, with no label or callback name.
                RibbonMenu menuSelect = InitializeProperties(new RibbonMenu
                {
                    Id = "menuSelect",
                    GetScreentip = RibbonConstantsScreentipExcel.menuSelect,
                    GetSupertip = RibbonConstantsSupertipExcel.menuSelect,
                });
                return menuSelect;
            }
        }
        private RibbonButton BtnSelectBold
        {
            get
            {
                // The seven select buttons each have an image but none sets a keytip. Bold.png is
                // used only here.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnSelectBold",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnSelectBold,
                    GetScreentip = RibbonConstantsScreentipExcel.btnSelectBold,
                    GetSupertip = RibbonConstantsSupertipExcel.btnSelectBold,
                    GetImage = () => "Bold.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnSelectItalic
        {
            get
            {
                // No keytip. Its image is Italic.png.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnSelectItalic",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnSelectItalic,
                    GetScreentip = RibbonConstantsScreentipExcel.btnSelectItalic,
                    GetSupertip = RibbonConstantsSupertipExcel.btnSelectItalic,
                    GetImage = () => "Italic.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnSelectUnderline
        {
            get
            {
                // No keytip. Its image is Underline.png.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnSelectUnderline",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnSelectUnderline,
                    GetScreentip = RibbonConstantsScreentipExcel.btnSelectUnderline,
                    GetSupertip = RibbonConstantsSupertipExcel.btnSelectUnderline,
                    GetImage = () => "Underline.png"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnSelectVisible
        {
            get
            {
                // No keytip. VisibilityVisible.png is used only here.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnSelectVisible",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnSelectVisible,
                    GetScreentip = RibbonConstantsScreentipExcel.btnSelectVisible,
                    GetSupertip = RibbonConstantsSupertipExcel.btnSelectVisible,
                    GetImage = () => "VisibilityVisible.png"
                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnSelectTextColor
        {
            get
            {
                // Its image is FontDialogPowerPoint.png, whose file name does not follow the Id.
                // No keytip is set.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnSelectTextColor",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnSelectTextColor,
                    GetScreentip = RibbonConstantsScreentipExcel.btnSelectTextColor,
                    GetSupertip = RibbonConstantsSupertipExcel.btnSelectTextColor,
                    GetImage = () => "FontDialogPowerPoint.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnSelectFillColor
        {
            get
            {
                // Its image is AppointmentColor2.png. No keytip is set.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnSelectFillColor",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnSelectFillColor,
                    GetScreentip = RibbonConstantsScreentipExcel.btnSelectFillColor,
                    GetSupertip = RibbonConstantsSupertipExcel.btnSelectFillColor,
                    GetImage = () => "AppointmentColor2.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnSelectMergedCells
        {
            get
            {
                // MergeCells.png is used here, while BtnMergedCellsManager uses UnmergeCells.png.
                // No keytip is set.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnSelectMergedCells",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnSelectMergedCells,
                    GetScreentip = RibbonConstantsScreentipExcel.btnSelectMergedCells,
                    GetSupertip = RibbonConstantsSupertipExcel.btnSelectMergedCells,
                    GetImage = () => "MergeCells.png"

                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnShowAllCells
        {
            get
            {
                // Keytip "SH". Together with BtnCreateLinkedPicture, it is one of the only two
                // cells controls besides the split button that sets a keytip.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnShowAllCells",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnShowAllCells,
                    GetScreentip = RibbonConstantsScreentipExcel.btnShowAllCells,
                    GetSupertip = RibbonConstantsSupertipExcel.btnShowAllCells,
                    GetImage = () => "PageSetupSheetDialog.png",
                    Keytip = "SH"
                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnCreateLinkedPicture
        {
            get
            {
                // Keytip "LP", and the last entry in the cells section.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCreateLinkedPicture",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCreateLinkedPicture,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCreateLinkedPicture,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCreateLinkedPicture,
                    GetImage = () => "CreateLinkedPicture.png",
                    Keytip = "LP"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // Clean

        private RibbonGroup GroupClean
        {
            get
            {
                // CellsDeleteSmart.png is also used by BtnDeleteEmptyCells.
                RibbonGroup item = new RibbonGroup
                {
                    Id = "groupClean",
                    GetLabel = RibbonConstantsLabelsExcel.groupClean,
                    GetScreentip = RibbonConstantsScreentipExcel.groupClean,
                    GetSupertip = RibbonConstantsSupertipExcel.groupClean,
                    GetImage = () => "CellsDeleteSmart.png"
                };

                return InitializeProperties(item);
            }
        }

        private RibbonButton BtnDeleteEmptyCells
        {
            get
            {
                // Keytip "DE". It shares its image with the clean group.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnDeleteEmptyCells",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnDeleteEmptyCells,
                    GetScreentip = RibbonConstantsScreentipExcel.btnDeleteEmptyCells,
                    GetSupertip = RibbonConstantsSupertipExcel.btnDeleteEmptyCells,
                    GetImage = () => "CellsDeleteSmart.png",
                    Keytip = "DE"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnCleanFormulas
        {
            get
            {
                // Keytip "CF". Its image, PivotTableListFormulas.png, is used only here.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCleanFormulas",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCleanFormulas,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCleanFormulas,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCleanFormulas,
                    GetImage = () => "PivotTableListFormulas.png",
                    Keytip = "CF"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // Data

        private RibbonGroup GroupData
        {
            get
            {
                // PasteSingleCellTableAsTable.png is also used by BtnCopyPasteVisibleCells.
                RibbonGroup item = new RibbonGroup
                {
                    Id = "groupData",
                    GetLabel = RibbonConstantsLabelsExcel.groupData,
                    GetScreentip = RibbonConstantsScreentipExcel.groupData,
                    GetSupertip = RibbonConstantsSupertipExcel.groupData,
                    GetImage = () => "PasteSingleCellTableAsTable.png"
                };

                return InitializeProperties(item);
            }
        }

        private RibbonButton BtnCopyPasteVisibleCells
        {
            get
            {
                // Keytip "CV". It shares its image with the data group.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnCopyPasteVisibleCells",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCopyPasteVisibleCells,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCopyPasteVisibleCells,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCopyPasteVisibleCells,
                    GetImage = () => "PasteSingleCellTableAsTable.png",
                    Keytip = "CV"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnUnPivotTable
        {
            get
            {
                // The Id "btnUnpivotTable" matches the dictionary key, but the resource members
                // are named btnUnPivotTable after the property. A search by Id does not find the
                // label and tip members. Keytip "UP".
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnUnpivotTable",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnUnPivotTable,
                    GetScreentip = RibbonConstantsScreentipExcel.btnUnPivotTable,
                    GetSupertip = RibbonConstantsSupertipExcel.btnUnPivotTable,
                    GetImage = () => "PivotTablePublishChanges.png",
                    Keytip = "UP"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // Preferences

        private RibbonGroup GroupPreferences
        {
            get
            {
                // Pointer.png is also used by BtnPointerOnOff.
                RibbonGroup item = new RibbonGroup
                {
                    Id = "groupPreferences",
                    GetLabel = RibbonConstantsLabelsExcel.groupPreferences,
                    GetScreentip = RibbonConstantsScreentipExcel.groupPreferences,
                    GetSupertip = RibbonConstantsSupertipExcel.groupPreferences,
                    GetImage = () => "Pointer.png"
                };

                return InitializeProperties(item);
            }
        }

        private RibbonToggleButtonInGroup BtnPointerOnOff
        {
            get
            {
                // The callback name "OnToggleButtonClicked" sends clicks to a different handler
                // than the plain buttons use. No pressed state is set in this initializer. The
                // property is typed RibbonToggleButtonInGroup itself, not a base type.
                RibbonToggleButtonInGroup btn = new RibbonToggleButtonInGroup
                {
                    Id = "btnPointerOnOff",
                    OnAction = "OnToggleButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnPointerOnOff,
                    GetScreentip = RibbonConstantsScreentipExcel.btnPointerOnOff,
                    GetSupertip = RibbonConstantsSupertipExcel.btnPointerOnOff,
                    GetImage = () => "Pointer.png",
                    Keytip = "PO"
                };

                return InitializeProperties(btn);
            }
        }

        private RibbonToggleButtonInGroup BtnAutoFitOnOff
        {
            get
            {
                // A toggle like BtnPointerOnOff, with keytip "AU" and image AutoFit.png.
                RibbonToggleButtonInGroup btn = new RibbonToggleButtonInGroup
                {
                    Id = "btnAutoFitOnOff",
                    OnAction = "OnToggleButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnAutoFitOnOff,
                    GetScreentip = RibbonConstantsScreentipExcel.btnAutoFitOnOff,
                    GetSupertip = RibbonConstantsSupertipExcel.btnAutoFitOnOff,
                    GetImage = () => "AutoFit.png",
                    Keytip = "AU"
                };

                return InitializeProperties(btn);
            }
        }

        private RibbonToggleButtonInGroup BtnCalendarOnOff
        {
            get
            {
                // The last preferences toggle, with keytip "CL". Like the other two, it is typed
                // as RibbonToggleButtonInGroup.
                RibbonToggleButtonInGroup btn = new RibbonToggleButtonInGroup
                {
                    Id = "btnCalendarOnOff",
                    OnAction = "OnToggleButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCalendarOnOff,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCalendarOnOff,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCalendarOnOff,
                    GetImage = () => "Calendar.png",
                    Keytip = "CL"
                };

                return InitializeProperties(btn);
            }
        }

        // Formulas

        private RibbonGroup GroupFormulas
        {
            get
            {
                // MacroRelativeReferences.png is also used by BtnChangeAbsoluteRelative.
                RibbonGroup item = new RibbonGroup
                {
                    Id = "groupFormulas",
                    GetLabel = RibbonConstantsLabelsExcel.groupFormulas,
                    GetScreentip = RibbonConstantsScreentipExcel.groupFormulas,
                    GetSupertip = RibbonConstantsSupertipExcel.groupFormulas,
                    GetImage = () => "MacroRelativeReferences.png"
                };

                return InitializeProperties(item);
            }
        }

        private RibbonButton BtnChangeAbsoluteRelative
        {
            get
            {
                // It creates a RibbonButtonInGroup, as do BtnCalculateSelection and
                // BtnAdvancedFunctions; BtnPasteExactFormula in the same section uses
                // RibbonClassicButton. Keytip "AR".
                var cmmdBtn = new RibbonButtonInGroup
                {

                    Id = "btnChangeAbsoluteRelative",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnChangeAbsoluteRelative,
                    GetScreentip = RibbonConstantsScreentipExcel.btnChangeAbsoluteRelative,
                    GetSupertip = RibbonConstantsSupertipExcel.btnChangeAbsoluteRelative,
                    GetImage = () => "MacroRelativeReferences.png",
                    Keytip = "AR"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnCalculateSelection
        {
            get
            {
                // Keytip "CS" and the image AccessRefreshAllLists.png. It is also a
                // RibbonButtonInGroup.
                var cmmdBtn = new RibbonButtonInGroup
                {

                    Id = "btnCalculateSelection",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnCalculateSelection,
                    GetScreentip = RibbonConstantsScreentipExcel.btnCalculateSelection,
                    GetSupertip = RibbonConstantsSupertipExcel.btnCalculateSelection,
                    GetImage = () => "AccessRefreshAllLists.png",
                    Keytip = "CS"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnAdvancedFunctions
        {
            get
            {
                // The third RibbonButtonInGroup and one of the four controls in this class flagged
                // IsFreeVersionCompatible. Keytip "AF".
                var cmmdBtn = new RibbonButtonInGroup
                {

                    Id = "btnAdvancedFunctions",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnAdvancedFunctions,
                    GetScreentip = RibbonConstantsScreentipExcel.btnAdvancedFunctions,
                    GetSupertip = RibbonConstantsSupertipExcel.btnAdvancedFunctions,
                    GetImage = () => "FunctionLookup.png",
                    Keytip = "AF",
                    IsFreeVersionCompatible = true
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonToggleButton BtnEditDirectlyInCells
        {
            get
            {
                // It creates a RibbonToggleButtonInGroup but the property is typed
                // RibbonToggleButton, unlike the three preferences toggles. Callers see only the
                // base type. Keytip "EC", and it uses the toggle callback.
                RibbonToggleButtonInGroup btn = new RibbonToggleButtonInGroup
                {
                    Id = "btnEditDirectlyInCells",
                    OnAction = "OnToggleButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnEditDirectlyInCells,
                    GetScreentip = RibbonConstantsScreentipExcel.btnEditDirectlyInCells,
                    GetSupertip = RibbonConstantsSupertipExcel.btnEditDirectlyInCells,
                    GetImage = () => "EditDirectlyInCells.png",
                    Keytip = "EC"
                };

                return InitializeProperties(btn);
            }
        }

        private RibbonButton BtnPasteExactFormula
        {
            get
            {
                // A RibbonClassicButton, unlike the three RibbonButtonInGroup buttons before it.
                // Keytip "PF".
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnPasteExactFormula",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnPasteExactFormula,
                    GetScreentip = RibbonConstantsScreentipExcel.btnPasteExactFormula,
                    GetSupertip = RibbonConstantsSupertipExcel.btnPasteExactFormula,
                    GetImage = () => "PasteExactFormula.png",
                    Keytip = "PF"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // File

        private RibbonGroup GroupFile
        {
            get
            {
                // ContactUs.png is returned by three controls: this group, BtnDefaultSaveAndSend
                // and FileSendAsAttachment.
                RibbonGroup item = new RibbonGroup
                {
                    Id = "groupFile",
                    GetLabel = RibbonConstantsLabelsExcel.groupFile,
                    GetScreentip = RibbonConstantsScreentipExcel.groupFile,
                    GetSupertip = RibbonConstantsSupertipExcel.groupFile,
                    GetImage = () => "ContactUs.png"
                };

                return InitializeProperties(item);
            }
        }

        // --- SplitButton

        private RibbonSplitButton SplitButtonSaveAndSend
        {
            get
            {
                // Only an Id and keytip "SE" are set. It is a private RibbonSplitButton.
                RibbonSplitButton splitButtonCharacters = InitializeProperties(new RibbonSplitButton
                {
                    Id = "splitButtonSaveAndSend",
                    Keytip = "SE"
                });
                return splitButtonCharacters;
            }
        }

        // btnDefault

        private RibbonButton BtnDefaultSaveAndSend
        {
            get
            {
                // It shares ContactUs.png with the file group and the send-as-attachment button.
                RibbonSplitDefaultButton btnDefaultSaveAndSend = new RibbonSplitDefaultButton
                {
                    Id = "btnDefaultSaveAndSend",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnDefaultSaveAndSend,
                    GetScreentip = RibbonConstantsScreentipExcel.btnDefaultSaveAndSend,
                    GetSupertip = RibbonConstantsSupertipExcel.btnDefaultSaveAndSend,
                    GetImage = () => "ContactUs.png"
                };
                return InitializeProperties(btnDefaultSaveAndSend);
            }
        }

        // Menu

        private RibbonMenu MenuSaveAndSend
        {
            get
            {
                // It carries an Id and tips only. The separators and buttons after it are separate
                // dictionary entries.
                RibbonMenu menuSaveAndSend = InitializeProperties(new RibbonMenu
                {
                    Id = "menuSaveAndSend",
                    GetScreentip = RibbonConstantsScreentipExcel.menuSaveAndSend,
                    GetSupertip = RibbonConstantsSupertipExcel.menuSaveAndSend,
                });
                return menuSaveAndSend;
            }
        }

        // menu separator

        private RibbonMenuSeparator MenuSeparatorSaveAndSendWorkbook
        {
            get
            {
                // Separators get only an Id and a Title, with no callback, keytip, tips or image.
                // The title comes from PuCommon.Properties.Translations, not from the
                // Excel-specific resource classes used by the other controls.
                RibbonMenuSeparator menuSeparatorSaveAndSendWorkbook = InitializeProperties(new RibbonMenuSeparator
                {
                    Id = "menuSeparatorSaveAndSendWorkbook",
                    Title = PuCommon.Properties.Translations.SAVE_AND_SEND
                });
                return menuSeparatorSaveAndSendWorkbook;
            }
        }

        protected RibbonButton FileSendAsAttachment
        {
            get
            {
                // The property is protected and lacks the Btn prefix, but its Id is
                // "btnFileSendAsAttachment", matching the key. It is flagged
                // IsFreeVersionCompatible, has keytip "SA" and shares ContactUs.png.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFileSendAsAttachment",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFileSendAsAttachment,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFileSendAsAttachment,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFileSendAsAttachment,
                    GetImage = () => "ContactUs.png",
                    IsFreeVersionCompatible = true,
                    Keytip = "SA"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        private RibbonButton BtnFileSaveWorkbook
        {
            get
            {
                // Its image is SaveAllSlides.png. No keytip is set.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnFileSaveWorkbook",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnFileSaveWorkbook,
                    GetScreentip = RibbonConstantsScreentipExcel.btnFileSaveWorkbook,
                    GetSupertip = RibbonConstantsSupertipExcel.btnFileSaveWorkbook,
                    GetImage = () => "SaveAllSlides.png"
                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnRenameWorkbook
        {
            get
            {
                // Its image is Edit.png. No keytip is set.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnRenameWorkbook",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnRenameWorkbook,
                    GetScreentip = RibbonConstantsScreentipExcel.btnRenameWorkbook,
                    GetSupertip = RibbonConstantsSupertipExcel.btnRenameWorkbook,
                    GetImage = () => "Edit.png"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        // menu separator - password

        private RibbonMenuSeparator MenuSeparatorPassword
        {
            get
            {
                // Like the first separator, its Title comes from the shared Translations resource.
                // It sets only the Id "menuSeparatorPassword" and that title.
                RibbonMenuSeparator menuSeparatorPassword = InitializeProperties(new RibbonMenuSeparator
                {
                    Id = "menuSeparatorPassword",
                    Title = PuCommon.Properties.Translations.PASSWORD
                });
                return menuSeparatorPassword;
            }
        }
        private RibbonButton BtnSetPassword
        {
            get
            {
                // Its image is NeedPassword.png. No keytip is set.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnSetPassword",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnSetPassword,
                    GetScreentip = RibbonConstantsScreentipExcel.btnSetPassword,
                    GetSupertip = RibbonConstantsSupertipExcel.btnSetPassword,
                    GetImage = () => "NeedPassword.png"
                };
                return InitializeProperties(cmmdBtn);
            }
        }
        private RibbonButton BtnRemovePassword
        {
            get
            {
                // The last control getter in the class. Its image is RemovePassword.png, and it
                // sets no keytip.
                var cmmdBtn = new RibbonClassicButton
                {

                    Id = "btnRemovePassword",
                    OnAction = "OnButtonClicked",
                    GetLabel = RibbonConstantsLabelsExcel.btnRemovePassword,
                    GetScreentip = RibbonConstantsScreentipExcel.btnRemovePassword,
                    GetSupertip = RibbonConstantsSupertipExcel.btnRemovePassword,
                    GetImage = () => "RemovePassword.png"
                };
                return InitializeProperties(cmmdBtn);
            }
        }

        #endregion
    }
}

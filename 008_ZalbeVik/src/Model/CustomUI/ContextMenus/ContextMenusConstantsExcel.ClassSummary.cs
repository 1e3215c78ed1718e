using System.Runtime.CompilerServices;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Win32;
using PowerUser.Enums;
using PowerUser.Helper;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.Functions.StoredFileProcedures;
using PowerUser.Model.Functions.StoredFileProcedures.excel;
using Microsoft.CSharp.RuntimeBinder;
using Binder = Microsoft.CSharp.RuntimeBinder.Binder;
using CSharpArgumentInfo = Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo;
using CSharpBinderFlags = Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    /// <summary>
    /// Enthält alle Constants und current values das Excel-CustomUI,
    /// das heißt von RibbonExcel und vom Excel-Arbeitsblatt
    /// </summary>
    partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
    }
}

/*
 * Starts logging at the user's saved level, writes the Office version and content folder to the
 * log, then runs the version check.
 */
using PowerUser.Model;
using PowerUser.Model.Managers;
using PowerUser.Model.TaskPane;
using PowerUser.Properties;
using ZalbeVik.Model;
using ZalbeVik.Model.Helpers;
using System;
using System.Windows.Controls;
using System.Windows.Forms;
using PowerUser.Model.Helpers;
using PuCommon.Model.Notifications;
using PuCommon.Model.Enums;

namespace ZalbeVik.Model.Helpers
{
    class Initializer
    {
        internal static void Initialize()
        {
            PuCommon.Model.Enums.LogType logLevel;
            // The setting is matched to LogType by its name, and a name with no matching member
            // falls back to ERROR.
            if (!Enum.TryParse(UserSettingsManagerPu.Instance.LogLevelType.ToString(), out logLevel))
            {
                logLevel = PuCommon.Model.Enums.LogType.ERROR;
            }
            PuCommon.Model.Helpers.LogHelper.Initialize(logLevel);
            // These entries are written after LogHelper.Initialize, so they pass through the level
            // just configured.
            PuCommon.Model.Helpers.LogHelper.Information($"Office version: {OfficeGlobals.Instance.PuOfficeApplication.Version} ({OfficeGlobals.Instance.PuOfficeApplication.OfficeVersion})");
            PuCommon.Model.Helpers.LogHelper.Information($@"Content folder: {OfficeGlobals.Instance.PuOfficeApplication.FolderPath}");
            PowerUser.Model.PuOfficeApplication.CheckVersion();
        }
    }
}

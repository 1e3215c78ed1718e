/*
 * Registers the add-in's XLL files with the running Excel instance and removes stale
 * registrations. TryLoad drives the flow: it finds the directory of the executing assembly, picks
 * the XLL file names that match Excel's bitness, and for each file first unregisters it (add-in
 * list entry and registry value) and then registers it again. The IntelliSense XLL is handled only
 * on Excel 2013 or later and is re-registered only when the user setting asks for it. A static
 * flag stops the sequence from repeating once a full pass has succeeded.
 */
namespace ZalbeVik.Model.Helpers
{
    using Microsoft.Win32;
    using PowerUser.Model.Helpers;
    using PuCommon.Model.Helpers;
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// <see cref="UdfHelper"/> class implementation.
    /// </summary>
    internal class UdfHelper
    {
        /// <summary>
        /// Set only at the end of a complete pass in TryLoad. An early return or an exception
        /// leaves it false, so the next call retries the whole sequence.
        /// </summary>
        private static bool _isLoaded;

        internal static void TryLoad()
        {
            try
            {
                if (_isLoaded)
                {
                    return;
                }

                LogHelper.Debug("Try load UDF");
                // CodeBase is a URI, so it is turned into a local file path before its directory
                // is taken. The XLL files are expected beside the assembly.
                var localFilePath = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
                var directoryPath = Path.GetDirectoryName(localFilePath);
                if (directoryPath == null)
                {
                    LogHelper.Warning("Local path of executing assembly was not found");
                    return;
                }

                var xllFileName = GetUdfXll();
                // Unregistering first clears any previous entry for the same file, so the
                // registration below starts fresh instead of stacking on an old one.
                Unregister(Path.Combine(directoryPath, xllFileName));
                Register(Path.Combine(directoryPath, xllFileName));
                // Returning here skips the line that sets _isLoaded. On versions older than 2013,
                // every call to TryLoad therefore repeats the unregister and register steps above.
                if (OfficeGlobals.Instance.PuOfficeApplication.OfficeVersion < EOfficeVersion.eExcel2013)
                {
                    return;
                }

                var xllIntellisenseFileName = GetUdfIntellisenseXll();
                // The IntelliSense XLL is always unregistered, so switching the setting off
                // removes it the next time this pass runs.
                Unregister(Path.Combine(directoryPath, xllIntellisenseFileName));
                if (ConstantsExcel.Instance.UserSettingsManager.ShouldUseIntellisense)
                {
                    Register(Path.Combine(directoryPath, xllIntellisenseFileName));
                }

                LogHelper.Debug("UDF loaded");
                _isLoaded = true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Chooses the UDF file name from the bitness read out of Excel's product code. An empty
        /// string is returned, and a warning logged, when neither bitness matches.
        /// </summary>
        internal static string GetUdfXll()
        {
            if (Is32BitsVersion())
            {
                LogHelper.Debug("Try load 32 bits version of UDF");
                return "ZalbeVik_UDF.xll";
            }

            if (Is64BitsVersion())
            {
                LogHelper.Debug("Try load 64 bits version of UDF");
                return "ZalbeVik_UDF64.xll";
            }

            LogHelper.Warning("Could not detect if Excel version is the 32 or a 64 bits. Therefore, the user defined functions have not been loaded.");
            return string.Empty;
        }

        /// <summary>
        /// Same bitness choice as GetUdfXll, applied to the IntelliSense file names.
        /// </summary>
        internal static string GetUdfIntellisenseXll()
        {
            if (Is32BitsVersion())
            {
                LogHelper.Debug("Try load 32 bits version of intellisense UDF");
                return "ZalbeVik_UDF_IntelliSense.xll";
            }

            if (Is64BitsVersion())
            {
                LogHelper.Debug("Try load 64 bits version of intellisense UDF");
                return "ZalbeVik_UDF_IntelliSense64.xll";
            }

            LogHelper.Warning("Could not detect if Excel version is the 32 or a 64 bits. Therefore, the user defined functions have not been loaded.");
            return string.Empty;
        }

        /// <summary>
        /// Remove UDF add-in that uses <paramref name="xllPath"/> from registry.
        /// </summary>
        /// <param name="xllPath">Path of the Add-in.</param>
        internal static void RemoveUdfAddInFromRegistry(string xllPath)
        {
            try
            {
                LogHelper.Debug("Remove udf addin from registry with xll path: " + xllPath);

                // Remove add-in from registry
                var registrySettingPath = "SOFTWARE\\Microsoft\\Office\\" + ConstantsExcel.Instance.Application.Version + "\\Excel\\Options";
                // The key is opened writable because a value may be deleted below. A missing key
                // gives null, and the null-conditional call then leads to the early return.
                var officeRegistryKey = Registry.CurrentUser.OpenSubKey(registrySettingPath, true);
                var valueNames = officeRegistryKey?.GetValueNames();
                if (valueNames == null || valueNames.Length == 0)
                {
                    return;
                }

                // Iterate over all stored values to find the add-in entry
                foreach (var valueName in valueNames)
                {
                    RegistryValueKind registryType = officeRegistryKey.GetValueKind(valueName);
                    if (registryType != RegistryValueKind.String)
                    {
                        continue;
                    }

                    var value = officeRegistryKey.GetValue(valueName) as string;
                    // Matching is a substring test, so any string value whose data contains the
                    // path matches, including data with extra text around it.
                    if (string.IsNullOrEmpty(value) || !value.Contains(xllPath))
                    {
                        continue;
                    }

                    officeRegistryKey.DeleteValue(valueName);
                    // Only the first matching value is deleted. Any further values containing the
                    // same path are left in place.
                    break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Register an Add-in.
        /// </summary>
        /// <param name="xllPath">Path of the Add-in.</param>
        private static void Register(string xllPath)
        {
            var hasDisableEvents = false;
            Microsoft.Office.Interop.Excel.AddIn registeredAddIn = null;
            // The collection is fetched before the try block so that the finally block can always
            // reach it and release it.
            Microsoft.Office.Interop.Excel.AddIns addIns = ConstantsExcel.Instance.Application.AddIns;
            try
            {
                LogHelper.Debug("Register xll path: " + xllPath);
                if (!File.Exists(xllPath))
                {
                    LogHelper.Warning("UDF: " + xllPath + ". The xll file path does not exist.");
                    return;
                }

                // Passing false means the file is referenced at its current location and is not
                // copied into Excel's add-in folder.
                registeredAddIn = addIns.Add(xllPath, false);
                if (registeredAddIn == null)
                {
                    return;
                }

                // Disable events for preventing fake save of workbook.
                if (ConstantsExcel.Instance.Application.EnableEvents)
                {
                    hasDisableEvents = true;
                    ConstantsExcel.Instance.Application.EnableEvents = false;
                }

                // Resetting to false before setting true makes the true assignment an actual
                // change, even when Add returned an add-in already flagged as installed.
                registeredAddIn.Installed = false;
                registeredAddIn.Installed = true; // Else we cannot use it
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                // Enable events to original state.
                try
                {
                    if (hasDisableEvents)
                    {
                        ConstantsExcel.Instance.Application.EnableEvents = true;
                    }

                    if (addIns != null)
                    {
                        // Both COM references are released whether registration succeeded,
                        // returned early or threw.
                        Marshal.ReleaseComObject(addIns);
                    }

                    if (registeredAddIn != null)
                    {
                        Marshal.ReleaseComObject(registeredAddIn);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        /// <summary>
        /// Unregister an Add-in.
        /// </summary>
        /// <param name="xllPath">Path of the Add-in.</param>
        private static void Unregister(string xllPath)
        {
            var hasDisableEvents = false;
            try
            {
                LogHelper.Debug("Unregister xll path: " + xllPath);
                Microsoft.Office.Interop.Excel.AddIns addIns = ConstantsExcel.Instance.Application.AddIns;
                foreach (Microsoft.Office.Interop.Excel.AddIn addIn in addIns)
                {
                    // Matching is by file name only, so an add-in with the same file name loaded
                    // from another directory is also uninstalled. The loop stops at the first
                    // match.
                    if (addIn.Name != Path.GetFileName(xllPath))
                    {
                        continue;
                    }

                    // Disable events for preventing fake save of workbook.
                    if (ConstantsExcel.Instance.Application.EnableEvents)
                    {
                        hasDisableEvents = true;
                        ConstantsExcel.Instance.Application.EnableEvents = false;
                    }

                    LogHelper.Debug("Uninstalling adddin: " + addIn.FullName);
                    addIn.Installed = false;
                    break;
                }

                // The registry cleanup runs even when no add-in in the list matched the name.
                RemoveUdfAddInFromRegistry(xllPath);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                // Enable events to original state.
                try
                {
                    if (hasDisableEvents)
                    {
                        ConstantsExcel.Instance.Application.EnableEvents = true;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        private static bool Is32BitsVersion()
        {
            return IsBitsVersion(false);
        }

        private static bool Is64BitsVersion()
        {
            return IsBitsVersion(true);
        }

        /// <summary>
        /// Reads the first character of the fourth hyphen-separated group of ProductCode and
        /// compares it with 1 for 64-bit or 0 for 32-bit.
        /// </summary>
        private static bool IsBitsVersion(bool is64Bits)
        {
            var isBits = is64Bits ? 1 : 0;
            var productCode = ConstantsExcel.Instance.Application.ProductCode;
            if (string.IsNullOrEmpty(productCode))
            {
                return false;
            }

            // For a product code like "{AAAA-BBBB-CCCC-1DDD-EEEE}", the fourth group is "1DDD", so
            // officeBits is 1 and only the 64-bit check passes. A code with fewer than four
            // groups, or a non-digit at that position, throws instead.
            var officeBits = System.Convert.ToInt32(productCode.Split('-')[3][0].ToString());
            return officeBits == isBits;
        }

        /// <summary>
        /// Remove UDF intellisense add-in from registry.
        /// </summary>
        /// <param name="directoryName">Directory of the Add-in.</param>
        public static void RemoveUdfIntellisenseAddInFromRegistry(string directoryName)
        {
            // The bitness check here has no try block, so a parsing exception from the product
            // code reaches the caller.
            var xllFileName = GetUdfIntellisenseXll();
            RemoveUdfAddInFromRegistry(Path.Combine(directoryName, xllFileName));
        }
    }
}

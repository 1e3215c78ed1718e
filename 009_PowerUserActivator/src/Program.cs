/*
 * Command-line tool that activates or deactivates a user's license through the shared
 * LicenseManager instance and prints the outcome to the console. Main reads the arguments: if the
 * first one is a keyword it expects a user name and license key after it and dispatches on the
 * keyword; otherwise it treats the first two arguments as user name and key and activates. Both
 * license methods check the key format with Helper.IsLicenseKey before calling the manager, then
 * report from the response and from the manager's IsValidLicense state. Exceptions raised inside
 * Main's try are caught and only their message is printed.
 */
using PowerUser.Model.Enums;
using PowerUser.Model.Helpers;
using PowerUser.Model.Server;
using System;
using PuCommon.Model.Helpers;
using PuCommon.Model.Helpers.Services;
using PuCommon.Model.Notifications;
using PuCommon.Model.Parameters;

namespace PowerUserActivator
{
    public class Program
    {
        /// <summary>
        /// Printed before each non-empty message so consecutive log entries stand apart.
        /// </summary>
        private const string LINE_SEPARATOR = "-------------------------------------------------";

        #region Parameters

        /// <summary>
        /// Keyword matching is case-insensitive because input is lower-cased first, so these values
        /// must stay lowercase; "all" currently runs the same activation as activate-license.
        /// </summary>
        private const string ALL_PARAM = "all";
        private const string ACTIVATE_LICENSE_PARAM = "activate-license";
        private const string DEACTIVATE_LICENSE_PARAM = "deactivate-license";

        #endregion

        public static void Main(string[] args)
        {
            try
            {
                // We expect to receive at least two paramaters.

                if (args.Length < 2)
                {
                    // Nothing to do ...
                    Log($"Expecting at least two arguments. Received {args.Length}.");
                    return;
                }

                // Example: "Activate-License bob KEY" passes IsParam, has three arguments, lowers
                // to "activate-license" and calls ActivateLicense("KEY", "bob"); note the key is
                // third on the command line but first in the method call.
                if (IsParam(args[0]))
                {
                    if (args.Length < 3)
                    {
                        Log($"Expecting at least three arguments. Received {args.Length}.");
                        return;
                    }

                    // IsParam lowered only its own copy, so args[0] must be lowered again for the
                    // switch to match the constants.
                    var param = args[0].ToLower();
                    var userName = args[1];
                    var licenseKey = args[2];

                    switch (param)
                    {
                        case ACTIVATE_LICENSE_PARAM:
                            ActivateLicense(licenseKey, userName);
                            break;
                        case DEACTIVATE_LICENSE_PARAM:
                            RemoveUserLicenseKey(licenseKey, userName);
                            break;
                        case ALL_PARAM:
                            ActivateLicense(licenseKey, userName);
                            break;
                        default:
                            break;
                    }

                    // Returning here keeps a keyword from falling through to the two-argument
                    // form, where it would be taken as a user name.
                    return;
                }

                // Parameters should be: username and licensekey (in that order)
                var givenUsername = args[0];
                var givenLicenseKey = args[1];
                ActivateLicense(givenLicenseKey, givenUsername);

            }
            catch (Exception ex)
            {
                // Only the message is printed, with no stack trace, and the program then ends
                // normally.
                Log(ex.Message);
            }
        }

        private static bool IsParam(string param)
        {
            param = param.ToLower();
            return param == ALL_PARAM
                || param == ACTIVATE_LICENSE_PARAM
                || param == DEACTIVATE_LICENSE_PARAM;
        }

        private static void ActivateLicense(string licenseKey, string userName)
        {
            Log("User name: " + userName);

            if (!Helper.IsLicenseKey(licenseKey))
            {
                Log("The format of the license key is not valid: '" + licenseKey + "'.");
                return;
            }

            Log("License key: " + licenseKey);

            Log("Activating with license key...");
            var response = LicenseManager.Instance.OnlyActivateLicense(licenseKey, userName, ClientContextType.Activator);

            // A response that is not managed gets only the generic failure line; otherwise the
            // notification's title and message are printed when present.
            if (response.IsManaged)
            {
                if (response.Notification != null)
                {
                    Log(response.Notification.Title);
                    Log(response.Notification.Message);
                }

                if (response.CanResetLicense && !string.IsNullOrWhiteSpace(licenseKey))
                {
                    Log("FAILURE: This license has already been activated on another machine.");
                }

                // Success is read from the manager's state after the call, not from the response,
                // so a managed response with no valid license prints no success line.
                if (LicenseManager.Instance.IsValidLicense)
                {
                    Log("SUCCESS: license has been activated.");
                }
            }
            else
            {
                Log("FAILURE: An error occurred while activating the license.");
            }

        }

        private static void RemoveUserLicenseKey(string licenseKey, string userName)
        {
            Log("User name: " + userName);

            if (!Helper.IsLicenseKey(licenseKey))
            {
                Log("The format of the license key is not valid: '" + licenseKey + "'.");
                return;
            }

            Log("License key: " + licenseKey);

            Log("Deactivating user with license key...");
            // Unlike activation, only the notification's message is printed, not its title.
            var response = LicenseManager.Instance.OnlyDeactivateLicense(licenseKey, userName, ClientContextType.Activator);
            if (response.IsManaged)
            {
                if (response.Notification != null)
                {
                    Log(response.Notification.Message);
                }

                // The reported status comes from the manager's state after the deactivation call.
                if (!LicenseManager.Instance.IsValidLicense)
                {
                    Log("License status: deactivated.");
                }
                else
                {
                    Log("License status: activated.");
                }
            }
            else
            {
                Log("FAILURE: An error occurred while deactivating the license.");
            }
        }

        private static void Log(string message)
        {
            // Null or empty strings print nothing, not even the separator, so a missing
            // notification title is skipped silently.
            if (!string.IsNullOrEmpty(message))
            {
                Console.WriteLine(LINE_SEPARATOR);
                Console.WriteLine(message);
            }
        }
    }
}

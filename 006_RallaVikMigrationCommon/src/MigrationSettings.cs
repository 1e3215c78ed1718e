/*
 * Copies a package's migration options into a settings object that the sources and target read
 * during a run, with FromPackage as the way to build one. The plain options are copied at once.
 * The workflow is parsed from its XAML only when WorkflowActivity is first read, through a Lazy
 * that keeps LoadActivity's result, which is null for blank XAML.
 */
using System;
using System.Activities;
using System.Activities.XamlIntegration;
using System.Collections.Generic;
using System.IO;
using RallaVik.Migration.Common.Model;

namespace RallaVik.Migration.Common
{
  /// <summary>
  /// The options of a package as the sources and the target read them during a run.
  /// </summary>
  public class MigrationSettings
  {
    // Held as object so that the class loads where the workflow runtime is absent.
    private Lazy<object> _workflowActivity;

    public bool SkipItemDiscovery { get; set; }
    public bool StandardizeMessageFileNames { get; set; }
    public bool UseLegacyEmailFileNameFormat { get; set; }
    public string EmailFileNameFormat { get; set; }
    public EmailFormat EmailSaveFormat { get; set; }
    public bool ConvertFilesToEmailSaveFormat { get; set; }
    /// <summary>
    /// Built from the package by FieldMapping.FromPackage, unlike the options around it, which are
    /// copied as they stand.
    /// </summary>
    public IList<FieldMapping> FieldMapping { get; set; }
    public bool FileExistsCreateCopy { get; set; }
    public bool FileExistsUpdateNewerSource { get; set; }
    public bool TrimInvalidFileFolderCharacters { get; set; }
    public bool MaintainCreatedModified { get; set; }
    public bool TrimTextFieldValues { get; set; }
    /// <summary>
    /// Filled from the package's RunValidateOnly.
    /// </summary>
    public bool ValidateOnly { get; set; }

    /// <summary>
    /// The package's workflow, loaded from its XAML on first use; null when the package has none.
    /// </summary>
    public Activity WorkflowActivity => (Activity)_workflowActivity.Value;

    public static MigrationSettings FromPackage(Package package)
    {
      // Read into a local so that the lazy loader captures only the XAML string, not the package
      // itself.
      string workflowXaml = package.WorkflowActivity;
      // The Lazy's default mode runs the loader once even across threads, and if the load fails,
      // that exception is kept and thrown again on every later read.
      return new MigrationSettings
      {
        SkipItemDiscovery = package.SkipItemDiscovery,
        StandardizeMessageFileNames = package.StandardizeMessageFileNames,
        UseLegacyEmailFileNameFormat = package.UseLegacyEmailFileNameFormat,
        EmailFileNameFormat = package.EmailFileNameFormat,
        EmailSaveFormat = package.EmailSaveFormat,
        ConvertFilesToEmailSaveFormat = package.ConvertFilesToEmailSaveFormat,
        FieldMapping = Common.FieldMapping.FromPackage(package),
        FileExistsCreateCopy = package.FileExistsCreateCopy,
        FileExistsUpdateNewerSource = package.FileExistsUpdateNewerSource,
        TrimInvalidFileFolderCharacters = package.TrimInvalidFileFolderCharacters,
        MaintainCreatedModified = package.MaintainCreatedModified,
        TrimTextFieldValues = package.TrimTextFieldValues,
        ValidateOnly = package.RunValidateOnly,
        _workflowActivity = new Lazy<object>(() => LoadActivity(workflowXaml))
      };
    }

    private static object LoadActivity(string xaml)
    {
      // Blank or whitespace-only XAML means the package has no workflow.
      if (string.IsNullOrWhiteSpace(xaml))
      {
        return null;
      }

      using (var reader = new StringReader(xaml))
      {
        // The loaded activity is returned as object, to match the field's type.
        return ActivityXamlServices.Load(reader);
      }
    }
  }
}

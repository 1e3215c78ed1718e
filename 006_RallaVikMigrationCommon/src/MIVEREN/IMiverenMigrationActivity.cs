/*
 * Workflow activities that take two string input arguments: a package key and an option key.
 */
using System;
using System.Activities;

namespace RallaVik.Migration.Common.MIVEREN
{
  public interface IMiverenMigrationActivity
  {
    InArgument<String> PackageKey { get; set; }
    
    InArgument<String> OptionKey { get; set; }
  }
}

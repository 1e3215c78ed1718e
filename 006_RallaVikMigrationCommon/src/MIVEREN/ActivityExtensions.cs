using System.Activities;
using System.Linq;

namespace RallaVik.Migration.Common.MIVEREN
{
  public static class ActivityExtensions
  {
    /// <summary>
    /// True when the workflow holds a Provisioner activity anywhere in its tree.
    /// </summary>
    public static bool HasMiverenActivity(this Activity activity)
    {
      if (activity == null)
      {
        return false;
      }

      return activity is IMiverenMigrationActivity || WorkflowInspectionServices.GetActivities(activity).Any(a => a.HasMiverenActivity());
    }
  }
}

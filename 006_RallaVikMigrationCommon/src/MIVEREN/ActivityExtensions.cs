using System.Activities;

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

      if (activity is IMiverenMigrationActivity)
      {
        return true;
      }

      // A loop rather than a lambda keeps the workflow types out of the assembly's other types.
      foreach (Activity child in WorkflowInspectionServices.GetActivities(activity))
      {
        if (child.HasMiverenActivity())
        {
          return true;
        }
      }

      return false;
    }
  }
}

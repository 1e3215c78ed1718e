/*
 * Holds the target object produced by a provision action and whether content was uploaded.
 */
namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
    public class ProvisionActionResult
    {
        public ProvisionActionResult(SPTargetObject targetObject)
        {
            TargetObject = targetObject;
        }

        public ProvisionActionResult(SPTargetObject targetObject, bool isUploaded) : this(targetObject)
        {
            IsUploaded = isUploaded;
        }

        public SPTargetObject TargetObject { get; }
        /// <summary>
        /// Stays false when the single-argument constructor is used.
        /// </summary>
        public bool IsUploaded { get; }
    }
}

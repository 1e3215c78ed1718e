/*
 * Pairs a source path with the SharePoint object it maps to; instances are created only through
 * Create, and both values are fixed afterwards.
 */
using RallaVik.Migration.Common.SharePoint.Provisioning;

namespace RallaVik.Migration.Common.SharePoint
{
    public class SPTargetState : IMigrationTargetState
    {
        public string SourcePath { get; private set; }
        public SPTargetObject TargetObject { get; private set; }

        public static SPTargetState Create(string sourcePath, SPTargetObject targetObject)
        {
            SPTargetState targetState = new SPTargetState()
            {
                SourcePath = sourcePath,
                TargetObject = targetObject
            };

            return targetState;
        }
    }
}

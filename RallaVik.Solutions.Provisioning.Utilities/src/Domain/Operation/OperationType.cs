/*
 * The operations a command can name; OperationArgumentHelper matches these names without regard to
 * case and also accepts four short words.
 */
namespace RallaVik.Solutions.Provisioning.Utilities.Domain.Operation
{
    public enum OperationType
    {
        CheckConfiguration,
        DeployConfiguration,
        ProcessBatchFile,
        ProcessExcelFile,
        CreateTenant,
        CreateSiteCollection,
        CreateNewSiteCollection,
        CreateSite,
        CreateLibrary,
        CreateTeam,
        CreateChannel,
        CreateChannelTab,
        CreateDocumentSet,
        AddToLibrary,
        AddToSite,
        AddToSiteCollection
    }
}

/*
 * SharePoint object kinds with fixed numbers. Unknown is -1 and File is 0, so an unset value reads
 * as File.
 */
namespace RallaVik.Migration.Common.SharePoint
{
  public enum SPObjectType
  {
    Unknown = -1,
    File = 0,
    WebApplication = 1,
    Site = 2,
    Web = 3,
    List = 4,
    DocumentLibrary = 5,
    Folder = 6,
    DocumentSet = 7,
    ListItem = 8
  }
}

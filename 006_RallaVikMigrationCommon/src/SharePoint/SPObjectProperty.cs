/*
 * Names two SharePoint object properties: a web's title and a list's title.
 */
namespace RallaVik.Migration.Common.SharePoint
{
  public enum SPObjectProperty
  {
    WebTitle,
    ListTitle
  }
}

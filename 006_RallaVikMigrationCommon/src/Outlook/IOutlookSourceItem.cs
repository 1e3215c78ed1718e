/*
 * Source items from an Outlook store, adding store, entry and parent entry identifiers.
 */
namespace RallaVik.Migration.Common.Outlook
{
  public interface IOutlookSourceItem : ISourceItem
  {
    string EntryId { get; }
    
    string StoreId { get; }
    
    string ParentEntryId { get; }
  }
}

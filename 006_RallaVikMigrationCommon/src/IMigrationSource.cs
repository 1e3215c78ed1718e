/*
 * Describes a migration source: its root path and depth, hidden-item and zip-extraction switches,
 * settings, source type, and lookups of parents and items by path.
 */
using RallaVik.Migration.Common.Model;

namespace RallaVik.Migration.Common
{
  public interface IMigrationSource
  {
    string RootPath { get; }
    
    int RootDepth { get; }
    
    ISourceItem RootItem { get; }
    
    bool IgnoreHiddenItems { get; }
    
    bool ExtractZipFiles { get; }
    
    string GetParentPath(string path);
    
    MigrationSettings Settings { get; }
    
    MigrationSourceType SourceType { get; }
    
    ISourceItem GetSourceItem(string path, bool isFile);
  }
}

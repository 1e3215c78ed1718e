/*
 * Source items backed by a file or directory expose its FileSystemInfo.
 */
using System.IO;

namespace RallaVik.Migration.Common.FileSystem
{
  public interface IFileSystemSourceItem : ISourceItem
  {
    FileSystemInfo FileSystemInfo { get; }
  }
}

using System;

namespace RallaVik.Migration.Common
{
  /// <summary>
  /// A migration step that cannot go on; the message is shown or logged as it is.
  /// </summary>
  public class MigrationException : Exception
  {
    public MigrationException(string message) : base(message)
    {
    }
  }
}

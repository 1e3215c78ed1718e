/*
 * Email property names kept as string constants. Each value equals its own identifier through
 * nameof; for example, Subject holds "Subject". Renaming a constant therefore also changes the
 * string it stands for wherever that string is compared.
 */
namespace RallaVik.Migration.Common
{
  public static class EmailPropertyName
  {
    public const string AttachmentCount = nameof(AttachmentCount);
    public const string AttachmentNames = nameof(AttachmentNames);
    public const string Bcc = nameof(Bcc);
    public const string Cc = nameof(Cc);
    public const string ClientSubmitTime = nameof(ClientSubmitTime);
    public const string ConversationTopic = nameof(ConversationTopic);
    public const string CreationTime = nameof(CreationTime);
    public const string Importance = nameof(Importance);
    public const string MessageId = nameof(MessageId);
    public const string MessageDeliveryTime = nameof(MessageDeliveryTime);
    public const string ModificationTime = nameof(ModificationTime);
    public const string SenderName = nameof(SenderName);
    public const string Sensitivity = nameof(Sensitivity);
    public const string Size = nameof(Size);
    public const string Subject = nameof(Subject);
    public const string To = nameof(To);
  }
}

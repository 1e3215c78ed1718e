/*
 * Placeholder tokens for composing email file names from message data. They cover send and
 * creation times in several layouts, the sender, the on-behalf-of name, the subject, recipients,
 * importance and size. Most are complete bracketed tokens; a few are only openings.
 */
namespace RallaVik.Migration.Common.SharePoint.Utilities
{
	public static class EmailFileNameConstants
	{
		public const string SentOn = "[SentOn]";
		public const string SentOnToMillisecond = "[SentOnToMillisecond]";
		public const string SentOnAsDbl = "[SentOnAsDbl]";
		public const string SentOnAsHex = "[SentOnAsHex]";
		public const string SentOnAsGMT = "[SentOnAsGMT]";
		public const string SentOnAsGMTHex = "[SentOnAsGMTHex]";
		public const string SentOnAsGMTDbl = "[SentOnAsGMTDbl]";
		/// <summary>
		/// Sixteen date-layout tokens, plain and AsGMT. Each combines a two- or four-digit year,
		/// dashes or spaces between parts, and either no time or a time.
		/// </summary>
		public const string SentOnYYMMDDDashNoTime = "[SentOn_YY-MM-DD_NoTime]";
		public const string SentOnYYMMDDSpaceNoTime = "[SentOn_YY MM DD_NoTime]";
		public const string SentOnYYYYMMDDDashNoTime = "[SentOn_YYYY-MM-DD_NoTime]";
		public const string SentOnYYYYMMDDSpaceNoTime = "[SentOn_YYYY MM DD_NoTime]";
		public const string SentOnYYMMDDDashWithTime = "[SentOn_YY-MM-DD_WithTime]";
		public const string SentOnYYMMDDSpaceWithTime = "[SentOn_YY MM DD_WithTime]";
		public const string SentOnYYYYMMDDDashWithTime = "[SentOn_YYYY-MM-DD_WithTime]";
		public const string SentOnYYYYMMDDSpaceWithTime = "[SentOn_YYYY MM DD_WithTime]";
		public const string SentOnAsGMTYYMMDDDashNoTime = "[SentOnAsGMT_YY-MM-DD_NoTime]";
		public const string SentOnAsGMTYYMMDDSpaceNoTime = "[SentOnAsGMT_YY MM DD_NoTime]";
		public const string SentOnAsGMTYYYYMMDDDashNoTime = "[SentOnAsGMT_YYYY-MM-DD_NoTime]";
		public const string SentOnAsGMTYYYYMMDDSpaceNoTime = "[SentOnAsGMT_YYYY MM DD_NoTime]";
		public const string SentOnAsGMTYYMMDDDashWithTime = "[SentOnAsGMT_YY-MM-DD_WithTime]";
		public const string SentOnAsGMTYYMMDDSpaceWithTime = "[SentOnAsGMT_YY MM DD_WithTime]";
		public const string SentOnAsGMTYYYYMMDDDashWithTime = "[SentOnAsGMT_YYYY-MM-DD_WithTime]";
		public const string SentOnAsGMTYYYYMMDDSpaceWithTime = "[SentOnAsGMT_YYYY MM DD_WithTime]";
		/// <summary>
		/// This opening is shared by every SentOn token above and also by [SentOnBehalfOfName] and
		/// [SentOnBehalfOfNameAsHex], so a prefix match on it alone cannot tell them apart.
		/// </summary>
		public const string SentOnIdentifier = "[SentOn";
		/// <summary>
		/// Open-ended tokens with no closing bracket of their own. GenericSentOnTerminator holds
		/// the closing ]] that belongs with them.
		/// </summary>
		public const string GenericSentOn = "[SentOn_[";
		public const string GenericSentOnTerminator = "]]";
		public const string GenericSentOnAsGMT = "[SentOnAsGMT_[";
		public const string CreationTime = "[CreationTime]";
		public const string CreationTimeAsDbl = "[CreationTimeAsDbl]";
		public const string CreationTimeAsHex = "[CreationTimeAsHex]";
		public const string CreationTimeToMillisecond = "[CreationTimeToMillisecond]";
		public const string CreatedddmmmyyyNoTime = "[Created_ddmmmyy_NoTime]";
		public const string CreatedyyyymmddNoTime = "[Created_yyyymmdd_NoTime]";
		/// <summary>
		/// The closing bracket keeps each token from being a prefix of its AsHex form, so
		/// [SenderName] does not match inside [SenderNameAsHex].
		/// </summary>
		public const string SenderName = "[SenderName]";
		public const string SenderNameAsHex = "[SenderNameAsHex]";
		public const string SentOnBehalfOfName = "[SentOnBehalfOfName]";
		public const string SentOnBehalfOfNameAsHex = "[SentOnBehalfOfNameAsHex]";
		public const string Subject = "[Subject]";
		public const string SubjectAsHex = "[SubjectAsHex]";
		/// <summary>
		/// Like [Text_ below, this is an opening without a closing bracket.
		/// </summary>
		public const string SubjectFirst = "[Subject_First";
		public const string To = "[To]";
		public const string ToAsHex = "[ToAsHex]";
		public const string Importance = "[Importance]";
		public const string Size = "[Size]";
		public const string FixedText = "[Text_";
	}
}

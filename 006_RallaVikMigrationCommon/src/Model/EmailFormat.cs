/*
 * The two email file formats: Outlook .msg and MIME .eml.
 */
namespace RallaVik.Migration.Common.Model
{
	public enum EmailFormat
	{
		Msg,
		Eml
	}
}

/*
 * Kinds of recording that a record row can report.
 */
namespace Components.UI.Record.Interfaces
{
	public enum RecordTypeEnum
	{
		NDIOutput,
		NDIInput,
		ISO,
		MP4,
		MP3,
		GPU,
		NDI,
	}
}

/*
 * Lists import stages and outcomes; Cancelled and Canceled share one value.
 */
namespace Components.UI.Services.Interfaces.Entities
{
	public enum ImportProcessingState
	{
		Waiting,
		Configured,
		Processing,
		ProcessingComplete,
		Complete,
		Failed,
		Canceled,
		Cancelled = Canceled,
		Corrupted
	}
}

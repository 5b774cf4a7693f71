/*
 * Recon report levels from None (0) to Full (4). Partial_3 is 1 and Partial_1 is 3, and each level
 * has a descriptive alias.
 */
namespace Prosper.Commons.Entities.Messages
{
	public enum ReconReportType
	{
		None,
		Partial_3,
		Partial_2,
		Partial_1,
		Full,
		Existence = Partial_3,
		CompletionStatus = Partial_2,
		FleetReport = Partial_1,
		FullRecon = Full
	}
}

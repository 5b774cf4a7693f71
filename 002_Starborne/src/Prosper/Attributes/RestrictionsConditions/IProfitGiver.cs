/*
 * Something that can be checked against a receiver with IsValid and applied to that receiver with
 * Apply.
 */
namespace Prosper.Attributes.RestrictionsConditions
{
	public interface IProfitGiver
	{
		void Apply(IProfitReceiver receiver);
		bool IsValid(IProfitReceiver receiver);
	}
}

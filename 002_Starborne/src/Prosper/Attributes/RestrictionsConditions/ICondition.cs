/*
 * A test evaluated against an effect context, returning true when the test holds.
 */
using Prosper.Attributes.Effects.Context;

namespace Prosper.Attributes.RestrictionsConditions
{
	public interface ICondition
    {
        bool IsValid(IContext context);
    }
}

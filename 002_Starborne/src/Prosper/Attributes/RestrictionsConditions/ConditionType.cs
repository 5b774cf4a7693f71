/*
 * The comparison a condition applies: Equal (0), GreaterOrEqual (1), LessOrEqual (2) or NotEqual
 * (3).
 */
namespace Prosper.Attributes.RestrictionsConditions
{
	public enum ConditionType
	{
		Equal,
		GreaterOrEqual, 
		LessOrEqual, 
		NotEqual
	}
}

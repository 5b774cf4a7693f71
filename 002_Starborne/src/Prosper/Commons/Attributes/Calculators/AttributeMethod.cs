/*
 * Names the formulas for deriving an attribute from a base value, a level, modifiers or a previous
 * value, numbered by position from 0.
 */
namespace Prosper.Commons.Attributes.Calculators
{
	public enum AttributeMethod
	{
	    BaseScaledByLevel,
        BaseDividedByLevel,
        LevelDividedByBase,
        SumOfModifierScaledByLevelAndBase,
        BaseScaledByModifierAndLevel,
        BaseDividedByModifierScaledWithLevel,
        UnmodifiedBase,
        BaseScaledBySumOfModifierScaledWithLevelAndModifier,
	    BaseDividedBySumOfModifierScaledWithLevelAndModifier,
	    SumOfBaseAndModifierScaledWithSumOfModifierAndLevel,
	    BaseScaledByDivisionOfModifierAndSumOfModifierAndLevel,
	    BaseDividedByDivisionOfModifierAndSumOfModifierAndLevel,
	    /// <summary>
	    /// Set to 13, so no member has the value 12. Every member after this counts up from 13,
	    /// ending with the factorial formula at 21.
	    /// </summary>
	    SumOfPreviousConstantsScaledWithLevel = 13,
	    BaseScaledByModifierInPowerOfLevel,
	    SumOfBaseScaledWithValueScaledByLevel,
	    SumOfPreviousValueScaledByModifierAndModifier,
	    PreviousValueScaledBySubtractionOfLevelDividedByModifierFromModifier,
	    ScaledSubtractionOfLevelDividedByModifierFromPreviousValue,
	    PreviousValueMultipliedByModifierScaledWithLevel,
	    PreviousValueScaledBySumOfLevelDividedByModifierAndModifier,
	    BaseScaledByFactorialOfModifierDividedByFactorialOfSubtractionOfIncrementedModifierAndLevel
	}
}

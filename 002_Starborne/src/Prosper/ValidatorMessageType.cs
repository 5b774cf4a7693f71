/*
 * Validation states, numbered by position from NoInputSpecified (0) to Valid (4).
 */
namespace Prosper
{
	public enum ValidatorMessageType
	{
	    NoInputSpecified,
		Invalid,
		Warning,
		Validating,
		Valid
	}
}

/*
 * Lists six kinds of attribute value, numbered by position from 0 (Double) to 5 (Constant).
 */
namespace Prosper.Attributes {
	public enum AttributeType {
		Double,
		Multiplier,
		Percentage,
		Boolean,
		Integer,
		Constant
	}
}

/*
 * Delegate that computes a double from a value, a delta and a scalar.
 */
namespace Prosper.Entities.Empires
{
	public delegate double PointCalculator(double val, double delta, double scalar);
}

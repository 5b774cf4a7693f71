using Prosper;

namespace Starborne.Commons.GameRules
{
	/// <summary>
	/// A quick, readable representation of a <see cref="DynamicResource"/>.
	/// </summary>
	public class Resources
	{
		public double Metals { get; set; }
		
		public double Gases { get; set; }
		
		public double Crystals { get; set; }

		/// <summary>
		/// Converts this object into a <see cref="DynamicResource"/>.
		/// </summary>
		public DynamicResource AsDynamicResource()
		{
			// The first argument is always 0 here; only the three amounts come from this object.
			return new DynamicResource(0, Metals, Gases, Crystals);
		}
	}
}

/*
 * Holds a build cost as raw metal, gas and crystal amounts plus material cards.
 */
namespace Prosper.Attributes.Materials
{
	using System.Collections.Generic;
	using System.Linq;

	public class Recipe
	{
		public Recipe()
		{
			materials = new List<Material>();
		}
		public int metals { get; set; }
		public int gas { get; set; }
		public int crystals { get; set; }
		public List<Material> materials { get; set; }

		/// <summary>
		/// ToDictionary throws if two materials share an id.
		/// </summary>
		public Dictionary<int, int> GetDictionary()
		{
			return materials.ToDictionary(m => m.id, m => m.amount);
		}

		/// <summary>
		/// The first slot is 0, and the whole cost is multiplied by StructureCostModifier.
		/// </summary>
		public DynamicResource GetResourceCost()
		{
			return new DynamicResource(0, metals, gas, crystals) * GameRules.StructureCostModifier;
		}

		public bool IsFree()
		{
			if (this.metals > 0 || this.gas > 0 || this.crystals > 0)
			{
				return false;
			}

			foreach (var m in materials)
			{
				if (m.amount > 0)
				{
					return false;
				}
			}

			return true;
		}
	}
}

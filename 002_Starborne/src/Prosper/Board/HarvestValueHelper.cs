/*
 * Extension methods that read cell yields and gather the surrounding cells worth harvesting. Some
 * of them filter by ownership.
 */
using System.Collections.Generic;

namespace Prosper.Board
{
	public static class HarvestValueHelper
	{
		public static HarvestValue GetHarvestValue(this Cell c)
		{
			return c.ContentType.HarvestValue;
		}

		/// <summary>
		/// A claimed cell pays only its owner, and only while it has no conflict and no structure.
		/// Every other case on a claimed cell yields an all-zero value. An unclaimed cell yields
		/// its full value to anyone.
		/// </summary>
		public static HarvestValue GetHarvestValueFor(this Cell c, Player player)
		{
			if (c.IsClaimed)
			{
				if (!c.HasConflict && c.Structure == null && player == c.Owner)
				{
					return c.ContentType.HarvestValue;
				}
				else
				{
					return new HarvestValue();
				}
			}
			return c.ContentType.HarvestValue;
		}

		/// <summary>
		/// Sums the raw yields, ignoring ownership. An empty sequence gives all zeros.
		/// </summary>
		public static HarvestValue GetHarvestValue(this IEnumerable<Cell> cells)
		{
			var hv = new HarvestValue();
			foreach (var cell in cells)
			{
				hv += cell.ContentType.HarvestValue;
			}
			return hv;
		}

		/// <summary>
		/// Skips cells that hold a structure or whose total yield is zero or less.
		/// </summary>
		public static IEnumerable<Cell> GetLocalHarvestCells(this Cell c, int radius = 1)
		{
			foreach (var cell in CellHelper.AsCells(c.Position.GetSurroundingArea(radius)))
			{
				if (cell.HasStructure || GetHarvestValue(cell).GetTotal() <= 0)
				{
					continue;
				}
				yield return cell;
			}
		}

		/// <summary>
		/// Applies the same filter, then keeps only cells that are unclaimed or owned by the
		/// player.
		/// </summary>
		public static IEnumerable<Cell> GetLocalHarvestCellsFor(this Cell c, Player player, int radius = 1)
		{
			foreach (var cell in CellHelper.AsCells(c.Position.GetSurroundingArea(radius)))
			{
				if (cell.HasStructure || GetHarvestValue(cell).GetTotal() <= 0)
				{
					continue;
				}
				if (!cell.IsClaimed)
				{
					yield return cell;
				}
				else if (player == cell.Owner)
				{
					yield return cell;
				}
			}
		}
	}
}

/*
 * Fleet roles stored in a byte and marked Flags, with values None 0, OffenseFleets 1,
 * DefenseFleets 2, IndustrialFleets 3 and ReconFleets 4.
 */
using System;

namespace Prosper
{
	[Flags]
	public enum UnitRole : byte
	{
		None = 0,
		OffenseFleets = 1,
		DefenseFleets = 2,
		IndustrialFleets = 3,
		ReconFleets = 4
	}
}

/*
 * Read-only combat, movement, cargo, sensor and fuel figures of a unit. Every figure is a double
 * except the integer TotalXpValue.
 */
using System;

namespace Prosper.Attributes
{
	public interface IHazUnitStats
	{
		double OffenseFirepower {get;}
		double DefenseFirepower{get;}
		double BombardmentFirepower{get;}
		double CapitalFirepower{get;}
		double SuppressionFirepower{get;}
		double BombDamage{get;}
		double InvasionStrength{get;}
		double HitPoints{get;}
		double Speed{get;}
		/// <summary>
		/// MaxCount is also a double, so a caller that needs a whole count must convert it.
		/// </summary>
		double MaxCount{get;}
		double CargoCapacity{get;}
		double ScanStrength{get;}
		double ReconStrength{get;}
		double SignalInterference{get;}
		double MaxFuel{get;}

		Int32 TotalXpValue{get;}
	}
}

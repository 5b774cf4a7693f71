/*
 * Star system kinds 0–3, each reachable under many alias names.
 */
using Starborne.Commons;

namespace Starborne.Commons.Board.Galaxy
{
	public enum SystemType { StartingSystem, LowYieldSystem, HighYieldSystem, Phenomenon,
 Starting = StartingSystem,
 Start = StartingSystem,
 LowYield = LowYieldSystem,
 Neutral = LowYieldSystem,
 Safe = LowYieldSystem,
 HighYield = HighYieldSystem,
 Highyield = HighYieldSystem,
 Resource = HighYieldSystem,
 Unsafe = HighYieldSystem,
 Anomaly = Phenomenon,
 AnomalyX = Phenomenon,
 Singularity = Phenomenon,
 /// <summary>
 /// Giving StrategicPoint an explicit 4 keeps it apart from Phenomenon (3), which the aliases above
 /// share.
 /// </summary>
 StrategicPoint = 4 }
}

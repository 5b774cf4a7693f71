/*
 * Mission kinds as bytes; Attack and Defend are other names for Offense (0) and Defense (1).
 */
using Newtonsoft.Json;
using Prosper.Entities.Stations;

namespace Prosper.GameEvents
{
	public enum MissionType : byte { Offense, Defense, Alien, Recon,
 Attack = Offense,
 Defend = Defense,
 EconomicAid = 4,
 Resource = 5 }
}

/*
 * Declares the byte-backed kinds of game event and the lifecycle states an event passes through.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using Prosper.Entities.Stations;
using Starborne.Commons.Events.Movers;
using Starborne.Players;

namespace Prosper.GameEvents
{
	public enum GameEventType : byte
	{
		FleetEvent = 1,
		Mission = 3,
		StarMission = 4,
		/// <summary>
		/// Fleet and MercenaryEvent share FleetEvent's value 1 and SolarFlare shares StarMission's
		/// 4, so they compare equal; no kind is named 2.
		/// </summary>
		Fleet = FleetEvent,
		SolarFlare = StarMission,
		MercenaryEvent = FleetEvent
	}

	[Flags]
	public enum GameEventState : byte
	{
		Uninitialized = 0,
		Unspawned = 1,
		Pending = 2,
		Active = 3,
		Discarded = 4,
		Completable = 5,
		Complete = 6
	}
}

/*
 * Sets up two serialization layers for the game's data types. RegisterClassMaps configures the
 * MongoDB BSON driver: it widens which actual types the object serializer may write for object or
 * interface members, writes dictionaries with non-string keys as key and value pairs, and
 * auto-maps a long list of entity, event, message, packet and combat classes.
 * RegisterSerializations runs that first. It then gives each type in a second list a one-byte
 * code, counting up from zero in call order, and passes the code with a to-bytes and a from-bytes
 * delegate to the handler set through AssignHandler. AssignHandler must therefore run before
 * RegisterSerializations, and the order of the calls in that method fixes every code.
 */
namespace Prosper
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MongoDB.Bson;
    using MongoDB.Bson.Serialization;
    using MongoDB.Bson.Serialization.Options;
    using MongoDB.Bson.Serialization.Serializers;

    /// <summary>
    /// Holds no state besides the handler, yet its effects are process-wide, because the BSON
    /// driver keeps class maps, serializers and serialization providers in global registries.
    /// </summary>
    public static class TypeRegistrator
    {
        /// <summary>
        /// Null until AssignHandler sets it. It is static, so one handler receives every
        /// registration made in the process.
        /// </summary>
        private static ITypeRegistrationHandler _handler;

        /// <summary>
        /// Call this at most once per process, and not together with RegisterSerializations, which
        /// calls it itself. The driver throws when a serializer or class map for the same type is
        /// registered a second time, so a repeat call fails at the ObjectSerializer line before any
        /// class map is added.
        /// </summary>
        public static void RegisterClassMaps()
        {
            // The driver writes an object or interface member's actual type only for the types it
            // is allowed: the library's own types besides its defaults.
            BsonSerializer.RegisterSerializer(new ObjectSerializer(type => ObjectSerializer.DefaultAllowedTypes(type) || type.Assembly == typeof(AObject).Assembly));
            // The 1.x driver wrote a dictionary keyed by other than strings as pairs; 2.x refuses
            // such keys in its default document form.
            BsonSerializer.RegisterSerializationProvider(new DictionaryKeysProvider());
            // Each call builds the class's map with AutoMap, which picks up its public fields and
            // properties and any BSON attributes on them by the driver's conventions, and then
            // adds it to the driver's global class map registry.
            BsonClassMap.RegisterClassMap<Player>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Stations.Station>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Stations.NpcStation>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Empires.Empire>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.Outpost>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Entities.Detection.ScanProbe>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Entities.Detection.ReconProbe>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Entities.Detection.NavigationalBeacon>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Fleet>(cm => cm.AutoMap());

            // A class with a BsonDictionaryOptions member looks up the class map of its dictionary
            // values while it is mapped, so those value classes (PlayerAchievement, AllianceRole)
            // are registered before it; registering them afterwards would throw.
            BsonClassMap.RegisterClassMap<Starborne.Achievements.PlayerAchievement>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Players.Profile.PlayerProfile>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.ClientObjects.Players.PlayerPreferences>(cm => cm.AutoMap());
            
            BsonClassMap.RegisterClassMap<Starborne.Shared.Commons.Entities.Alliances.AllianceRole>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Alliances.Alliance>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.Alliances.AllianceInfo>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Alliances.NpcAlliance>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Alliances.AllianceMember>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Alliances.AllianceInvitation>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.Alliances.AllianceInvitePacket>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Commons.ClientObjects.Alliances.LeavingAlliancePacket>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.ClientObjects.Alliances.AllianceMemberInfo>(cm => cm.AutoMap());
            
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.ObservedOutpost>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.Fortress>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.HabitationDome>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.HeavyShipConstructionArray>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.InterdictionSphere>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.MiningColony>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.MiningOutpost>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.MissileBattery>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.NavyBase>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.CapitalShipAssembly >(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.Scanner>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.Stargate>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.SupplyDepot>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.TradePost>(cm => cm.AutoMap());

            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.SimpleMover>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.Deployment>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.Attack>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.Raid>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.Scan>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.Recon>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.CompleteEvent>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.BuildStation>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.BuildOutpost>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.OutpostUpgrade>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.ReturnMove>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.ReturnWithCargo>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.Freight>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.Trade>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.ReturnFromFreight>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.ReturnFromTrade>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.ReturnWithMaterials>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.CancelTrade>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.FakeAttackMover>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.Sabotage>(cm => cm.AutoMap());

            BsonClassMap.RegisterClassMap<Prosper.GameEvents.FleetEvent>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.GameEvents.Mission>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.GameEvents.StarMission>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.GameEvents.ResourceRangeReward>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.MovementEvent>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Shared.Commons.Entities.Events.BuildingEvent>(cm => cm.AutoMap());

            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.Notifications.PersistentNotification>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.Notifications.CardCacheRecieved>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.Notifications.PositionBoundNotification>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.Notifications.AchievementUnlocked>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.Notifications.InvitationReceived>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.Notifications.StarMissionRewardReceived>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.Notifications.CombatNotification>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.Notifications.UnitProductionInterruptedNotification>(cm => cm.AutoMap());

            BsonClassMap.RegisterClassMap<Starborne.Commons.Entities.Caches.ACache>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Entities.Caches.AchievementCache>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Entities.Caches.Claimed.ClaimedCache>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Entities.Caches.Claimed.ClaimedEventCache>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Entities.Caches.Claimed.ClaimedRewardCache>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Entities.Caches.RandomCache>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Entities.Caches.TradeCache>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Entities.Caches.BundleCache>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.Players.PlayerInfo>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Entities.Outposts.TradeLink>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Attributes.Cards.CardCache>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Commons.ClientObjects.Cards.CardReceivedInfo>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Events.Movers.CardLoad>(cm => cm.AutoMap());

            BsonClassMap.RegisterClassMap<Prosper.Commons.Entities.ClaimProvider>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Commons.ClientObjects.Claims.ClaimUpdatePacket>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Commons.ClientObjects.Claims.ClaimPlayerUpdatePacket>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.Rankings.RankingsPacket>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Attributes.StatModifiers>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Commons.SectorInfo>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.Requests.StationSettings>(cm => cm.AutoMap());

            BsonClassMap.RegisterClassMap<Prosper.Messages.MessageHeader>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Commons.Entities.Messages.AbstractMessage>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Commons.Entities.Messages.CombatReportMessage>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Commons.Entities.Messages.ReconReportMessage>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Commons.Entities.Messages.MailMessage>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Commons.Entities.Messages.SpyReport>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Commons.Entities.Messages.SabotageReport>(cm => cm.AutoMap());

#region Combat Map CLASSES
            BsonClassMap.RegisterClassMap<Starborne.Commons.Combat.CombatInstances.ACombatInstance>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Combat.CombatInstances.AssaultInstance>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Combat.CombatInstances.RaidInstance>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Combat.CombatStates.CombatState>(cm => cm.AutoMap());
            // These block-bodied lambdas do the same as the one-line form used elsewhere. Any
            // extra member settings for a class would go after AutoMap inside the braces, so that
            // they adjust the members AutoMap has already found.
            BsonClassMap.RegisterClassMap<Starborne.Commons.Combat.Structures.ACombatStructure>(cm =>
            {
                cm.AutoMap();
            });
            BsonClassMap.RegisterClassMap<Starborne.Commons.Combat.Structures.StationCombatStructure>(cm =>
            {
                cm.AutoMap();
            });
            BsonClassMap.RegisterClassMap<Starborne.Commons.Combat.Structures.OutpostCombatStructure>(cm =>
            {
                cm.AutoMap();
            });
            BsonClassMap.RegisterClassMap<Starborne.Commons.Combat.Units.ACombatUnit>(cm =>
            {
                cm.AutoMap();
            });
            BsonClassMap.RegisterClassMap<Starborne.Commons.Combat.Units.FleetCombatUnit>(cm =>
            {
                cm.AutoMap();
            });
            BsonClassMap.RegisterClassMap<Starborne.Commons.Combat.Units.GarrisonCombatUnit>(cm =>
            {
                cm.AutoMap();
            });
            BsonClassMap.RegisterClassMap<Starborne.Commons.Combat.Units.BombingCombatUnit>(cm =>
            {
                cm.AutoMap();
            });
            BsonClassMap.RegisterClassMap<Starborne.Commons.Combat.Phases.SuppressionPhase>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Combat.Phases.EngagementPhase>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Combat.Phases.BombardmentPhase>(cm => cm.AutoMap());
#endregion
            BsonClassMap.RegisterClassMap<Starborne.Commons.Entities.PointsOfInterest.APointOfInterest>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Entities.PointsOfInterest.NotableBattle>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Shared.Commons.Entities.PointsOfInterest.TopBattle>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Shared.Commons.Entities.PointsOfInterest.TopRecentBattle>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Shared.Commons.Entities.PointsOfInterest.DestroyedStation>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.Entities.GlobalInventory.CommanderPackViewModel>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Attributes.Cards.AttachedCard>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.Requests.ConstructionRequest>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.ClientObjects.Requests.UnitProductionRequest>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.GamePieces.Structures.ResourceHandler>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Board.MissionHint>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Commons.GameMessages.Chat.ChatMessage>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.Achievements.Triggers.CompleteMissions>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.Board.TradeLine>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.UpdateBundles.TradeStarted>(cm => cm.AutoMap());
            BsonClassMap.RegisterClassMap<Starborne.GameRules.RulesetHeader>(cm => cm.AutoMap());
            // The classes mapped here and the types given codes in RegisterSerializations are two
            // separate lists. The movers, the combat classes, ResourceRangeReward, CardLoad,
            // StatModifiers, ResourceHandler and CompleteMissions are mapped for BSON only.
            // AObject, GameEvent and AProbe get type codes but no class map in this method. A new
            // type that needs both must be added in both places.
            BsonClassMap.RegisterClassMap<Prosper.ClientObjects.UpdateBundles.UpdateCollection>(cm => cm.AutoMap());
        }

        /// <summary>
        /// Startup entry point. It registers the class maps, then hands 102 types to the handler
        /// under codes 0 through 101. If no handler is assigned, the class maps and driver settings
        /// are still registered and the first handler call throws ArgumentException. A retry after
        /// that then fails inside RegisterClassMaps, because those registrations already exist.
        /// </summary>
        public static void RegisterSerializations()
        {
            // Class maps and the driver's object serializer and dictionary provider are in place
            // before any type code is handed out.
            RegisterClassMaps();
            // Each call passes the current value and then increments it, so a type's code is its
            // position in this method: ObjectId gets 0, UID gets 1, and so on. Inserting, removing
            // or reordering a line changes the code of every type after it. A byte holds 256
            // values, and in an unchecked context a 257th registration would wrap back to 0, the
            // code ObjectId already has.
            byte registeredTypeCode = 0;

            // CUSTOM TYPES
            RegisterValueType<ObjectId>(ObjID.ToBytes, ObjID.FromBytes, registeredTypeCode++);
            // UID, HexIndex, HexIndex24, Cell, DynamicResource, DualKey and ObjectSequence each
            // supply their own static ToBytes and FromBytes, and take codes 1 through 7 in that
            // order.
            RegisterValueType<UID>(UID.ToBytes, UID.FromBytes, registeredTypeCode++);
            RegisterValueType<HexIndex>(HexIndex.ToBytes, HexIndex.FromBytes, registeredTypeCode++);
            RegisterValueType<HexIndex24>(HexIndex24.ToBytes, HexIndex24.FromBytes, registeredTypeCode++);
            RegisterValueType<Prosper.Board.Cell>(Prosper.Board.Cell.ToBytes, Prosper.Board.Cell.FromBytes, registeredTypeCode++);
            RegisterValueType<DynamicResource>(DynamicResource.ToBytes, DynamicResource.FromBytes, registeredTypeCode++);
            RegisterValueType<DualKey>(DualKey.ToBytes, DualKey.FromBytes, registeredTypeCode++);
            RegisterValueType<ObjectSequence>(ObjectSequence.ToBytes, ObjectSequence.FromBytes, registeredTypeCode++);

            // BASIC TYPES

            RegisterValueType<DateTime>(bytes => BitConverter.GetBytes(((DateTime)bytes).Ticks), bytes => new DateTime(BitConverter.ToInt64(bytes, 0)), registeredTypeCode++);
            // The DateTime entry above takes code 8 and writes only Ticks, as eight bytes from
            // BitConverter in the machine's byte order. Kind is not written, so a value read back
            // has DateTimeKind.Unspecified. Guid takes code 9 and uses its 16-byte array form,
            // which new Guid(byte[]) requires at exactly that length. In each to-bytes lambda, the
            // parameter called bytes is the boxed value being written, not a byte array.
            RegisterValueType<Guid>(bytes => ((Guid)bytes).ToByteArray(), bytes => new Guid(bytes), registeredTypeCode++);

            //PRIMARY OBJECT TYPES

            RegisterAObjectType<AObject>(registeredTypeCode++);

            // AObject above took code 10, so Player gets 11. Every RegisterAObjectType call shares
            // AObject.ToBytes and AObject.FromBytes, so these registrations differ only in their
            // type argument and their code.
            RegisterAObjectType<Player>(registeredTypeCode++);
            RegisterAObjectType<Prosper.ClientObjects.Players.PlayerInfo>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.ClientObjects.Players.PlayerPreferences>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.Entities.GlobalInventory.CommanderPackViewModel>(registeredTypeCode++);

            RegisterAObjectType<Prosper.Entities.Empires.Empire>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Alliances.Alliance>(registeredTypeCode++);
            RegisterAObjectType<Prosper.ClientObjects.Alliances.AllianceInfo>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.ClientObjects.Alliances.AllianceMemberInfo>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Shared.Commons.Entities.Alliances.AllianceRole>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Alliances.NpcAlliance>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Alliances.AllianceMember>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Alliances.AllianceInvitation>(registeredTypeCode++);

            RegisterAObjectType<Prosper.Entities.Stations.Station>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Stations.NpcStation>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.Outpost>(registeredTypeCode++);
            RegisterAObjectType<Fleet>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Attributes.Cards.AttachedCard>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Players.Profile.PlayerProfile>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Achievements.PlayerAchievement>(registeredTypeCode++);

            // GameEvent takes code 30. Counting back: the ten value types are codes 0 to 9,
            // AObject is 10, and the player, alliance and station groups are 11 to 29.
            RegisterAObjectType<Prosper.GameEvents.GameEvent>(registeredTypeCode++);
            RegisterAObjectType<Prosper.GameEvents.FleetEvent>(registeredTypeCode++);
            RegisterAObjectType<Prosper.GameEvents.Mission>(registeredTypeCode++);
            RegisterAObjectType<Prosper.GameEvents.StarMission>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.Events.MovementEvent>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Shared.Commons.Entities.Events.BuildingEvent>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.Entities.Caches.ACache>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.Entities.Caches.AchievementCache>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.Entities.Caches.RandomCache>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.Entities.Caches.TradeCache>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Attributes.Cards.CardCache>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.Entities.Caches.Claimed.ClaimedCache>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.Entities.Caches.Claimed.ClaimedEventCache>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.Entities.Caches.Claimed.ClaimedRewardCache>(registeredTypeCode++);

            RegisterAObjectType<Starborne.Commons.Entities.Caches.BundleCache>(registeredTypeCode++);

            RegisterAObjectType<Prosper.Messages.MessageHeader>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Commons.Entities.Messages.AbstractMessage>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Commons.Entities.Messages.CombatReportMessage>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Commons.Entities.Messages.ReconReportMessage>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Commons.Entities.Messages.MailMessage>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Commons.Entities.Messages.SpyReport>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Commons.Entities.Messages.SabotageReport>(registeredTypeCode++);

            RegisterAObjectType<Prosper.ClientObjects.Notifications.PersistentNotification>(registeredTypeCode++);
            RegisterAObjectType<Prosper.ClientObjects.Notifications.CardCacheRecieved>(registeredTypeCode++);
            RegisterAObjectType<Prosper.ClientObjects.Notifications.PositionBoundNotification>(registeredTypeCode++);
            RegisterAObjectType<Prosper.ClientObjects.Notifications.AchievementUnlocked>(registeredTypeCode++);
            RegisterAObjectType<Prosper.ClientObjects.Notifications.InvitationReceived>(registeredTypeCode++);
            RegisterAObjectType<Prosper.ClientObjects.Notifications.StarMissionRewardReceived>(registeredTypeCode++);
            RegisterAObjectType<Prosper.ClientObjects.Notifications.CombatNotification>(registeredTypeCode++);
            RegisterAObjectType<Prosper.ClientObjects.Notifications.UnitProductionInterruptedNotification>(registeredTypeCode++);

            RegisterAObjectType<Prosper.Entities.Outposts.ObservedOutpost>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.Fortress>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.HabitationDome>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.HeavyShipConstructionArray>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.InterdictionSphere>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.MiningColony>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.MiningOutpost>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.MissileBattery>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.NavyBase>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.CapitalShipAssembly>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.Scanner>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.Stargate>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.SupplyDepot>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.TradePost>(registeredTypeCode++);

            RegisterAObjectType<Prosper.ClientObjects.Requests.ConstructionRequest>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.ClientObjects.Requests.UnitProductionRequest>(registeredTypeCode++);

            // Formation is a value type with its own byte conversion, registered between AObject
            // types. It takes code 76, and moving it would shift the codes of the probes and of
            // every type after them.
            RegisterValueType<Formation>(Formation.ToBytes, Formation.FromBytes, registeredTypeCode++);

            // AProbe gets a code here without a class map, while ScanProbe, ReconProbe and
            // NavigationalBeacon below have both.
            RegisterAObjectType<Starborne.Commons.Entities.Detection.AProbe>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.Entities.Detection.ScanProbe>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.Entities.Detection.ReconProbe>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.Entities.Detection.NavigationalBeacon>(registeredTypeCode++);

            RegisterAObjectType<Prosper.Board.MissionHint>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Entities.Outposts.TradeLink>(registeredTypeCode++);

            RegisterAObjectType<Prosper.Commons.ClientObjects.Cards.CardReceivedInfo>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Commons.SectorInfo>(registeredTypeCode++);
            RegisterAObjectType<Prosper.ClientObjects.Alliances.AllianceInvitePacket>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Commons.ClientObjects.Alliances.LeavingAlliancePacket>(registeredTypeCode++);
            RegisterAObjectType<Prosper.ClientObjects.Rankings.RankingsPacket>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Commons.Entities.ClaimProvider>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Commons.ClientObjects.Claims.ClaimUpdatePacket>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Commons.ClientObjects.Claims.ClaimPlayerUpdatePacket>(registeredTypeCode++);
            RegisterAObjectType<Prosper.ClientObjects.Requests.StationSettings>(registeredTypeCode++);
            RegisterAObjectType<Prosper.Board.TradeLine>(registeredTypeCode++);
            RegisterAObjectType<Prosper.ClientObjects.UpdateBundles.TradeStarted>(registeredTypeCode++);
            RegisterAObjectType<Prosper.ClientObjects.UpdateBundles.UpdateCollection>(registeredTypeCode++);
            RegisterAObjectType<Starborne.GameRules.RulesetHeader>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.GameMessages.Chat.ChatMessage>(registeredTypeCode++);

            RegisterAObjectType<Starborne.Commons.Entities.PointsOfInterest.APointOfInterest>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Commons.Entities.PointsOfInterest.NotableBattle>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Shared.Commons.Entities.PointsOfInterest.TopBattle>(registeredTypeCode++);
            RegisterAObjectType<Starborne.Shared.Commons.Entities.PointsOfInterest.TopRecentBattle>(registeredTypeCode++);
            // DestroyedStation is the last registration and takes code 101. Types appended after
            // it get 102 onward and leave every earlier code unchanged.
            RegisterAObjectType<Starborne.Shared.Commons.Entities.PointsOfInterest.DestroyedStation>(registeredTypeCode++);

        }

        /// <summary>
        /// Adapts the driver's ObjectId to the to-bytes and from-bytes delegate shape used by the
        /// handler. An ObjectId is 12 bytes: ToByteArray produces them, and the ObjectId
        /// constructor throws unless it receives exactly 12.
        /// </summary>
        private static class ObjID
        {
            /// <summary>
            /// Unboxes obj directly. Anything other than a boxed ObjectId throws
            /// InvalidCastException, and a null obj throws NullReferenceException.
            /// </summary>
            public static byte[] ToBytes(object obj)
            {
                return ((ObjectId)obj).ToByteArray();
            }

            public static object FromBytes(byte[] bytes)
            {
                return new ObjectId(bytes);
            }
        }


        /// <summary>
        /// Every registration goes through this getter. It checks the field at each use, so a
        /// missing handler surfaces at the first RegisterValueType call rather than when
        /// RegisterSerializations starts.
        /// </summary>
        private static ITypeRegistrationHandler Handler
        {
            get
            {
                if (_handler == null)
                {
                    throw new ArgumentException("TypeRegistrator: No TypeRegistrationHandler assigned");
                }
                return _handler;
            }
        }

        /// <summary>
        /// Writes a dictionary whose keys are not strings as an array of key and value pairs; a
        /// member's own dictionary options still apply.
        /// </summary>
        private class DictionaryKeysProvider : IBsonSerializationProvider
        {
            /// <summary>
            /// The serializer registry asks its providers in turn for a serializer, and returning
            /// null lets it move on to the others. Example: for Dictionary&lt;int, string&gt;, the
            /// matching interface is IDictionary&lt;int, string&gt;. The key is not a string, so
            /// the serializer returned writes an entry with key 1 and value "a" as [[1, "a"]].
            /// </summary>
            public IBsonSerializer GetSerializer(Type type)
            {
                // GetInterfaces does not include the type itself, so the type is appended to cover
                // a member declared as IDictionary<K, V> directly. If the type implements that
                // interface more than once, FirstOrDefault uses the first match.
                var dictionary = type.GetInterfaces().Concat(new[] { type })
                    .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
                // Non-dictionaries and string-keyed dictionaries return null and keep the driver's
                // default handling. For string-keyed dictionaries that default is a BSON document
                // whose field names are the keys.
                if (dictionary == null || dictionary.GetGenericArguments()[0] == typeof(string))
                {
                    return null;
                }
                // A new CollectionsSerializationProvider builds the serializer the driver would
                // otherwise use for this type. If that serializer cannot change its dictionary
                // representation, null is returned and the type is left to the other providers.
                var serializer = new CollectionsSerializationProvider().GetSerializer(type) as IDictionaryRepresentationConfigurable;
                // ArrayOfArrays writes each entry as a two-element array, key first, so keys are
                // stored as BSON values instead of field names.
                return serializer == null ? null : serializer.WithDictionaryRepresentation(DictionaryRepresentation.ArrayOfArrays);
            }
        }

        /// <summary>
        /// Stores the handler that every later registration is forwarded to, so call it before
        /// RegisterSerializations. A second call replaces the handler only for registrations made
        /// after it. Passing null makes the next registration throw ArgumentException.
        /// </summary>
        public static void AssignHandler(ITypeRegistrationHandler handler)
        {
            _handler = handler;
        }

        /// <summary>
        /// Forwards the conversion delegates and the code unchanged to the handler. Whether a
        /// repeated type or code is accepted depends on the handler, not on this class.
        /// </summary>
        private static void RegisterValueType<T>(ToBytesMethod toBytes, FromBytesMethod fromBytes, byte typeCode)
        {
            Handler.RegisterValueType<T>(toBytes, fromBytes, typeCode);
        }

        /// <summary>
        /// The AObject constraint turns a non-AObject type argument into a compile error. Every
        /// type registered this way uses the same AObject conversion pair, with only T and the code
        /// differing.
        /// </summary>
        private static void RegisterAObjectType<T>(byte typeCode)
            where T : AObject
        {
            RegisterValueType<T>(AObject.ToBytes, AObject.FromBytes, typeCode);
        }
    }
}

/*
 * Base for triggers that count actions themselves rather than through child triggers, as
 * ACombinedTrigger does. It sets the starting state, copies progress between instances, sets
 * progress to an absolute value and resets to zero.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Lists the subclasses so the MongoDB driver can map a stored discriminator back to the
    /// concrete type when loading AAchievementTrigger values.
    /// </summary>
    [BsonDiscriminator(RootClass = false)]
    [BsonKnownTypes(typeof(ABuildingTrigger), typeof(AMovementTrigger), typeof(AOutpostTrigger), typeof(AUnitTrigger), typeof(AttackOutpost), typeof(AttackStation), typeof(BombStation), typeof(ConstructBuilding), typeof(ConstructStation), typeof(ConstructOutpost), typeof(DealBombDamage), typeof(DealDamage), typeof(DealDamageAsAttacker), typeof(DealDamageAsDefender), typeof(DealTotalBombDamage), typeof(DealTotalDamage), typeof(DealTotalDamageAsAttacker), typeof(DealTotalDamageAsDefender), typeof(DestroyBuilding), typeof(DestroyStation), typeof(DestroyUnit), typeof(DestroyUnitsInCombat), typeof(DisableOutpost), typeof(DiscoverMission), typeof(CompleteFleetEventOfLevel), typeof(CompleteFleetEvent), typeof(JoinAlliance), typeof(LeaveAlliance), typeof(SendMessage), typeof(SendPrivateMessage), typeof(ReachRank), typeof(MoveUpInRanking), typeof(ARankingCategoryTrigger), typeof(CompleteMissionOfLevel), typeof(CompleteMissions), typeof(CompleteStarMission), typeof(CompleteStarMissionOfLevel), typeof(ProduceUnit), typeof(UpgradeBuilding), typeof(UpgradeBuildingToLevel), typeof(UpgradeOutpost), typeof(UpgradeStation), typeof(AssembleCard), typeof(AssembleCardOfType), typeof(DisbandCard), typeof(DisbandCardOfType), typeof(WinCombat), typeof(WinWhenAttacking), typeof(WinWhenDefending))]
    public abstract class ASingleTrigger : AAchievementTrigger
    {
        public ASingleTrigger() { }

        /// <summary>
        /// Ids arrive as a byte here, so instances built this way carry ids 0 to 255 in the short
        /// ID property.
        /// </summary>
        public ASingleTrigger(byte id, int needed) : base(id, needed)
        {
            Completed = false;
            Progress = 0;
        }

        /// <summary>
        /// Copies ID, Needed, Completed and Progress; subclass copy constructors add their own
        /// fields after this runs.
        /// </summary>
        public ASingleTrigger(ASingleTrigger other): base(other.ID, other.Needed)
        {
            this.Completed = other.Completed;
            this.Progress = other.Progress;
        }

        /// <summary>
        /// Sets progress to an absolute value rather than adding to it, and reports whether
        /// anything changed. With Needed 5 and Progress 2, updateProgress(7) clamps to 5, completes
        /// and returns true. updateProgress(2) returns false. updateProgress(1) lowers Progress and
        /// returns true. Once Completed, any value is ignored and false is returned.
        /// </summary>
        protected bool updateProgress(int progress)
        {
            if (!Completed)
            {
                int oldProgress = Progress;
                Progress = progress;

                if (Progress >= Needed)
                {
                    Progress = Needed;
                    Completed = true;
                    return true;
                }
                else if (Progress != oldProgress)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike ACombinedTrigger.Reset, this also sets Progress back to 0.
        /// </summary>
        public override void Reset()
        {
            Progress = 0;
            Completed = false;
        }
    }
}

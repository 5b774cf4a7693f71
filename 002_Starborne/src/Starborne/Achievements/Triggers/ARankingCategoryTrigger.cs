/*
 * Base for single triggers tied to one RankingCategory, kept beside the progress state and copied
 * with it.
 */
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons.ClientObjects.Rankings;

namespace Starborne.Achievements.Triggers
{
    [BsonDiscriminator(RootClass = false)]
    [BsonKnownTypes(typeof(ReachRankInCategory), typeof(MoveUpInRankingCategory))]
    public abstract class ARankingCategoryTrigger : ASingleTrigger
    {
        /// <summary>
        /// Has no BsonElement attribute, so the MongoDB driver stores it under its member name,
        /// unlike the short element names used by the sibling bases.
        /// </summary>
        public RankingCategory Category { get; set; }

        protected ARankingCategoryTrigger() { }

        protected ARankingCategoryTrigger(ARankingCategoryTrigger other) : base(other)
        {
            this.Category = other.Category;
        }

        protected ARankingCategoryTrigger(byte id, int needed, RankingCategory category) : base(id, needed)
        {
            this.Category = category;
        }
    }
}

using Starborne.Commons.ClientObjects.Rankings;

namespace Starborne.Commons.Rankings
{
    /// <summary>
    /// An empire's row in a ranking.
    /// </summary>
    public class EmpireRanking : ARanking
    {
        public int EmpireId => Id;

        /// <summary>
        /// The empire's points; 0 when the row carries none.
        /// </summary>
        public int Points
        {
            get
            {
                int points;
                return ValuesByCategory.TryGetValue(RankingCategory.Points, out points) ? points : 0;
            }
        }
    }
}

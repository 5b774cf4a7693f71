/*
 * Represents a system of two star trees whose center is its own Position, stored apart from both
 * stars' positions. Bodies, area and padded area list StarA's part before StarB's, and Distinct
 * removes hexes that the two star areas share. Initialize links each star to this system before
 * initializing it.
 */
using System.Linq;
using System.Collections.Generic;
using Prosper;

namespace Starborne.Commons.Board.Galaxy {
    public class BinarySystem : ASystem
    {
        public HexIndex Position { get; set; }

        public Star StarA { get; set; }

        public Star StarB { get; set; }

        public override string GetName()
        {
            return StarA.Name + "-" + StarB.Name;
        }

        /// <summary>
        /// Builds a new list on each call, with StarA's tree first, parent before children, and
        /// then StarB's.
        /// </summary>
        public override IEnumerable<ABody> GetBodies()
        {
            List<ABody> result = new List<ABody>();
            StarA.GetBodies(result);
            StarB.GetBodies(result);
            return result;
        }

        public override HexIndex GetCenter()
        {
            return this.Position;
        }

        public override void Initialize()
        {
            StarA.SetSystem(this);
            StarA.Initialize();
            StarB.SetSystem(this);
            StarB.Initialize();
        }

        public override ASystem GetCopy()
        {
            return new BinarySystem() { Position = this.Position, StarA = new Star(StarA), StarB = new Star(StarB), TemplateId = this.TemplateId };
        }
        
        /// <summary>
        /// Both stars move by the center's delta, so their offsets from the center and from each
        /// other stay the same.
        /// </summary>
        public override void SetPosition(HexIndex position)
        {
            var delta = position - this.Position;
            this.Position = position;
            this.StarA.SetPosition(StarA.Position + delta);
            this.StarB.SetPosition(StarB.Position + delta);
        }

        public override void Rotate(int r)
        {
            Position.RotateCw(r);
            StarA.Rotate(r);
            StarB.Rotate(r);
        }

        public override IEnumerable<HexIndex> GetArea()
        {
            return StarA.GetArea().Concat(StarB.GetArea()).Distinct();
        }

        public override IEnumerable<HexIndex> GetPaddedArea(int padding)
        {
            return StarA.GetPaddedArea(padding).Concat(StarB.GetPaddedArea(padding)).Distinct();
        }
        
    }
}

/*
 * Represents a system with one star tree, whose star position is also the system center, so area,
 * bodies and moves all go through that star. GetCopy copies the star through its copy constructor,
 * together with SectorId, Type and TemplateId.
 */
using System;
using System.Collections.Generic;
using Prosper;

namespace Starborne.Commons.Board.Galaxy {
    public class SolarSystem : ASystem
    {
        public Star Star { get; set; }

        public override string GetName()
        {
            return Star.Name;
        }

        public override IEnumerable<ABody> GetBodies()
        {
            List<ABody> result = new List<ABody>();
            Star.GetBodies(result);
            return result;
        }

        public override HexIndex GetCenter()
        {
            return this.Star.Position;
        }

        public override void Initialize()
        {
            this.Star.SetSystem(this);
            this.Star.Initialize();
        }

        public override ASystem GetCopy()
        {
            return new SolarSystem()
            {
                Star = new Star(this.Star), SectorId = this.SectorId,
                Type = this.Type, TemplateId = this.TemplateId
            };
        }
        
        /// <summary>
        /// The star's SetPosition moves its orbiting bodies by the same offset, so the whole system
        /// moves as one.
        /// </summary>
        public override void SetPosition(HexIndex position)
        {
            this.Star.SetPosition(position);
        }

        public override void Rotate(int r)
        {
            Star.Rotate(r);
        }

        public override IEnumerable<HexIndex> GetArea()
        {
            return this.Star.GetArea();
        }

        public override IEnumerable<HexIndex> GetPaddedArea(int padding)
        {
            return this.Star.GetPaddedArea(padding);
        }
        
    }
}

/*
 * An orbiting body that records an NPC strength, NPCStrength.None by default; the copy constructor
 * and GetCopy keep that strength.
 */
using Starborne.Commons.Board.NPCs;

namespace Starborne.Commons.Board.Galaxy {
    public class NpcLocation : OrbitingBody {
        public NPCStrength Strength { get; set; }
        
        public NpcLocation(NPCStrength strength = NPCStrength.None) {
            Strength = strength;
        }

        public NpcLocation(NpcLocation other) : base(other) {
            Strength = other.Strength;
        }

        public override ABody GetCopy() {
            return new NpcLocation(this);
        }
    }
}

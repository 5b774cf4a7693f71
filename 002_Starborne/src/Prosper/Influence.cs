namespace Prosper {
    /// <summary>
    /// Represents the influence applied to a specific hex.
    /// </summary>
    public struct Influence {

        /// <summary>
        /// Bits 7-6 hold Radius (0-3) and bits 5-3 hold Strength (0-7); bits 2-0 are not used by
        /// this type.
        /// </summary>
        public readonly byte Data;

        public static readonly Influence Radius0Strength0 = new Influence();
        /// <summary>
        /// Strength 7 is the most the three strength bits hold.
        /// </summary>
        public static readonly Influence Radius0MaxStrength = new Influence(0, 7);

        /// <summary>
        /// How far from the source of the influence the strength is fully applied.
        /// </summary>
        public int Radius {
            get {
                return (Data >> 6) & 3;
            }
        }
        /// <summary>
        /// The strength of the influence. This represents the strength of the influence effect.
        /// </summary>
        public int Strength {
            get {
                return (Data >> 3) & 7;
            }
        }

        /// <summary>
        /// Creates a new influence.
        /// </summary>
        public Influence(int radius, int strength) {
            // Turns negative values into 0, since x >> 31 is -1 for negatives and 0 otherwise.
            // Larger values wrap: radius 5 becomes 1 and strength 9 becomes 1.
            radius &= ~(radius >> 31);
            strength &= ~(strength >> 31);
            Data = (byte)(((radius << 6) & 0xc0) | ((strength << 3) & 0x38));
        }

        /// <summary>
        /// Stores the raw byte unchanged, including the low bits that the getters ignore; equality
        /// compares the full byte.
        /// </summary>
        public Influence(byte data) {
            Data = data;
        }

        public static bool operator ==(Influence lhs, Influence rhs) {
            return lhs.Data == rhs.Data;
        }

        public static bool operator !=(Influence lhs, Influence rhs) {
            return lhs.Data != rhs.Data;
        }

        public override bool Equals(object obj) {
            return obj is Influence && Data == ((Influence)obj).Data;
        }

        public override int GetHashCode() {
            return Data; 
        }

        public override string ToString() {
            return string.Format("[Radius: {0}, Strength: {1}]", Radius, Strength);
        }
    }

}

/*
 * Holds a four-part resource yield (LQ, MR, GR, CR). It supports component-wise arithmetic, a
 * bonus that lifts only the parts already present, and a lookup from production attributes. It can
 * also print itself or convert to a DynamicResource. The operators always return new instances.
 * Add is the one public method that changes the object in place.
 */
using Starborne.Commons;
using System.Text;

namespace Prosper.Board
{
    public class HarvestValue
    {
        public double LQ { get; set; }
        public double MR { get; set; }
        public double GR { get; set; }
        public double CR { get; set; }

        public HarvestValue()
        {

        }

        public HarvestValue(double lq, double mr, double gr, double cr)
        {
            LQ = lq;
            MR = mr;
            GR = gr;
            CR = cr;
        }

        /// <summary>
        /// Raises only the strictly positive components, so absent resources stay absent. For
        /// example, LQ 0 and MR 2 with a bonus of 1 give LQ 0 and MR 3.
        /// </summary>
        private void ApplyBonusYield(double bonusYield)
        {
            if (LQ > 0) LQ += bonusYield;
            if (MR > 0) MR += bonusYield;
            if (GR > 0) GR += bonusYield;
            if (CR > 0) CR += bonusYield;
        }

        /// <summary>
        /// Applies the bonus to a copy, so the original value is left unchanged.
        /// </summary>
        public HarvestValue WithBonusYield(double bonusYield)
        {
            var hv = new HarvestValue(LQ, MR, GR, CR);
            hv.ApplyBonusYield(bonusYield);
            return hv;
        }

        /// <summary>
        /// Maps each production attribute to its component: energy to LQ, metal to MR, gas to GR
        /// and crystal to CR. Any other attribute yields 0.
        /// </summary>
        public double GetBaseModifier(Attrib attribute)
        {
            switch (attribute)
            {
                case Attrib.STAT_PROD_ENERGY:
                    return LQ;

                case Attrib.STAT_PROD_MTL:
                    return MR;

                case Attrib.STAT_PROD_GAS:
                    return GR;

                case Attrib.STAT_PROD_CRS:
                    return CR;

                default: return 0;
            }
        }

        /// <summary>
        /// Adds the amount to every component, zeros included, unlike WithBonusYield. For example,
        /// (0, 2, 0, 0) + 1 gives (1, 3, 1, 1).
        /// </summary>
        public static HarvestValue operator +(HarvestValue lhs, double add)
        {
            return new HarvestValue(lhs.LQ + add, lhs.MR + add, lhs.GR + add, lhs.CR + add);
        }

        public static HarvestValue operator +(HarvestValue lhs, HarvestValue rhs)
        {
            return new HarvestValue(lhs.LQ + rhs.LQ, lhs.MR + rhs.MR, lhs.GR + rhs.GR, lhs.CR + rhs.CR);
        }

        /// <summary>
        /// Multiplies component by component, so a zero in either operand zeroes that resource.
        /// </summary>
        public static HarvestValue operator *(HarvestValue lhs, HarvestValue rhs)
        {
            return new HarvestValue(lhs.LQ * rhs.LQ, lhs.MR * rhs.MR, lhs.GR * rhs.GR, lhs.CR * rhs.CR);
        }

        public static HarvestValue operator *(HarvestValue lhs, double mult)
        {
            return new HarvestValue(lhs.LQ * mult, lhs.MR * mult, lhs.GR * mult, lhs.CR * mult);
        }

        /// <summary>
        /// Mutates this instance, whereas the + operators build new ones.
        /// </summary>
        public void Add(HarvestValue value)
        {
            LQ += value.LQ;
            MR += value.MR;
            GR += value.GR;
            CR += value.CR;
        }

        /// <summary>
        /// Counts only the strictly positive components, so the result is between 0 and 4.
        /// </summary>
        public int GetValueCount()
        {
            int c = 0;
            if (LQ > 0)
            {
                c += 1;
            }
            if (MR > 0)
            {
                c += 1;
            }
            if (GR > 0)
            {
                c += 1;
            }
            if (CR > 0)
            {
                c += 1;
            }
            return c;
        }

        public double GetTotal()
        {
            return LQ + MR + GR + CR;
        }

        public override string ToString()
        {
            return ToString(" | ");
        }

        /// <summary>
        /// Prints only the positive components, in the order LQ, MR, GR, CR, and puts the separator
        /// between them only. For example, MR 2 and CR 1.5 give "Metals: 2 | Crystals: 1.5". No
        /// positive part gives "None".
        /// </summary>
        public string ToString(string separator)
        {
            if (GetValueCount() == 0)
            {
                return "None";
            }
            var sb = new StringBuilder();
            var i = 0;
            if (LQ > 0)
            {
                sb.Append("Liquid: " + LQ);
                ++i;
            }
            if (MR > 0)
            {
                if (i > 0)
                {
                    sb.Append(separator);
                }
                sb.Append("Metals: " + MR);
                ++i;
            }
            if (GR > 0)
            {
                if (i > 0)
                {
                    sb.Append(separator);
                }
                sb.Append("Gases: " + GR);
                ++i;
            }
            if (CR > 0)
            {
                if (i > 0)
                {
                    sb.Append(separator);
                }
                sb.Append("Crystals: " + CR);
                ++i;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Passes the components in the order LQ, MR, GR, CR.
        /// </summary>
        public DynamicResource AsDynamicResource()
        {
            return new DynamicResource(LQ, MR, GR, CR);
        }
    }
}

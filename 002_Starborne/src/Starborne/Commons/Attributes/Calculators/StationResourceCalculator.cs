/*
 * Computes a station's resource cap and hourly production from its attributes, with each attribute
 * value read through a per-calculator cache. SetContext and Refresh rebuild the list of
 * station-targeted effects valid in the current context and empty the cache, so Refresh must be
 * called after the station's effects change or stale values are returned. TotalProduction sums
 * refinery, local and outpost output, scales each resource by its own modifier, adds the labor
 * conversion, then multiplies deuterium by the labor multiplier.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Prosper.Board;
using Prosper.Entities.Stations;
using Starborne.GameRules.Structures;

namespace Starborne.Commons.Attributes.Calculators
{
    public class StationResourceCalculator : AStatCollection
    {
        public StationContext Context { get; private set; }
        public List<Effect> ValidEffects { get; private set; }
        /// <summary>
        /// Filled lazily by GetAttribute and valid only until SetContext or Refresh rebuilds the
        /// effect list.
        /// </summary>
        private Dictionary<Attrib, double> _cache;

        public StationResourceCalculator(Station station)
        {
            SetContext(new StationContext(station));
        }

        public void SetContext(StationContext context)
        {
            Context = context;
            // A new cache is created here because values computed under the previous context no
            // longer apply.
            ValidEffects = EffectModifierHelper.GetRelevantEffects(context.Station.GetEffects(), EffectTarget.Station).GetValidEffects(Context).ToList();
            _cache = new Dictionary<Attrib, double>();
        }

        public void Refresh()
        {
            ValidEffects = EffectModifierHelper.GetRelevantEffects(Context.Station.GetEffects(), EffectTarget.Station).GetValidEffects(Context).ToList();
            // Clearing after re-filtering forces every attribute to be recomputed against the new
            // effect list.
            _cache.Clear();
        }

        public double ResourceCap
        {
            get { return GetAttribute(Attrib.STAT_PROD_CAP) + GetAttribute(Attrib.PROD_CAP); }
        }

        public DynamicResource TotalProduction
        {
            get
            {
                DynamicResource mines = RefineryProduction;
                mines += LocalProduction;
                mines += OutpostProduction;

                var energyModifier = GetModifier(Attrib.PROD_ENERGY);
                var metalModifier = GetModifier(Attrib.PROD_MTL);
                var gasModifier = GetModifier(Attrib.PROD_GAS);
                var crystalModifier = GetModifier(Attrib.PROD_CRS);

                mines = new DynamicResource(energyModifier.GetModified(mines.Deuterium), metalModifier.GetModified(mines.Metals), gasModifier.GetModified(mines.Gases), crystalModifier.GetModified(mines.Crystals));

                // Conversion is added after the per-resource modifiers, so it is not scaled by
                // them, but the deuterium it adds is still multiplied by the labor multiplier on
                // the next line.
                mines += LaborConversionModifier;
                mines.Deuterium = mines.Deuterium * LaborMultiplier;

                return mines;
            }
        }

        /// <summary>
        /// Same pipeline as TotalProduction without the conversion step; LaborConversionModifier
        /// reads this one because reading TotalProduction would call back into itself endlessly.
        /// </summary>
        public DynamicResource TotalProductionWithoutLaborConversionModifier
        {
            get
            {
                DynamicResource mines = RefineryProduction;
                mines += LocalProduction;
                mines += OutpostProduction;

                var energyModifier = GetModifier(Attrib.PROD_ENERGY);
                var metalModifier = GetModifier(Attrib.PROD_MTL);
                var gasModifier = GetModifier(Attrib.PROD_GAS);
                var crystalModifier = GetModifier(Attrib.PROD_CRS);

                mines = new DynamicResource(energyModifier.GetModified(mines.Deuterium), metalModifier.GetModified(mines.Metals), gasModifier.GetModified(mines.Gases), crystalModifier.GetModified(mines.Crystals));
                mines.Deuterium = mines.Deuterium * LaborMultiplier;

                return mines;
            }
        }

        public DynamicResource LocalProduction {
            get
            {
                DynamicResource local = Context.Station.GetHarvestValue().AsDynamicResource();
                var localHarvestModifier = GetAttribute(Attrib.STAT_LOCAL_HARVEST_MODIFIER);

                //Multiple baase harvest with local harvest modifier
                return local * localHarvestModifier;
            }
        }

        public double LaborMultiplier
        {
            get { return GetAttribute(Attrib.STAT_LABOR_MULTIPLIER); }
        }

        public DynamicResource LaborConversionModifier
        {
            get
            {
                double laborConversionRatio = GetAttribute(Attrib.STAT_LABOR_CONVERSION_RATIO);
                //Determine converting based on the rate.
                int conversionRate = Context.Station.ConversionRate;


                // The converted amount is capped first by the smallest resource produced, then by
                // the station maximum. Example: ConversionRate 100, lowest resource 60 and
                // MaxConversionRate 50 give 50; with a ratio of 1.5 the result is +75 deuterium
                // and -50 metals, gases and crystals.
                double totalProduction = TotalProductionWithoutLaborConversionModifier.LowestResource;
                if (totalProduction < conversionRate)
                {
                    // The cast truncates, so a lowest resource of 60.9 allows 60.
                    conversionRate = (int) totalProduction;
                }

                int maxConversion = Context.Station.MaxConversionRate;
                if (maxConversion < conversionRate)
                {
                    conversionRate = maxConversion;
                }

                // The cast drops any fraction of the converted deuterium.
                int converted = (int) (conversionRate*(laborConversionRatio));

                return new DynamicResource(converted, -conversionRate, -conversionRate, -conversionRate);
            }
        }

        /// <summary>
        ///   Returns the harvest IHarvester from all connected Outposts that are harvestable.
        /// </summary>
        public DynamicResource OutpostProduction
        {
            get
            {
                // Outposts that are not harvesters are skipped, and DefaultIfEmpty supplies
                // DynamicResource.None so Aggregate does not throw when none remain.
                var outposts = Context.Station.Outposts.OfType<IHarvester>().Select(outpost => outpost.GetHarvestValue().AsDynamicResource()).DefaultIfEmpty(DynamicResource.None).Aggregate((DynamicResource a, DynamicResource b) => a + b);
                return outposts;
            }
        }

        /// <summary>
        ///   Get the total refinery production capacity.
        /// </summary>
        public DynamicResource RefineryProduction
        {
            get
            {
                double deuteriumProduction = GetAttribute(Attrib.STAT_PROD_ENERGY);
                double metalProduction = GetAttribute(Attrib.STAT_PROD_MTL);
                double gasProduction = GetAttribute(Attrib.STAT_PROD_GAS);
                double crystalProduction = GetAttribute(Attrib.STAT_PROD_CRS);
                double modifier = GetAttribute(Attrib.STAT_PROD_EFFMOD);
                // Deuterium starts at zero so the efficiency modifier scales only metals, gases
                // and crystals; the raw deuterium stat is set afterwards, unscaled.
                DynamicResource total = new DynamicResource(0, metalProduction, gasProduction, crystalProduction);
                total *= modifier;
                total.Deuterium = deuteriumProduction;
                return total;
            }
        }

        public override IEnumerable<Effect> GetEffects()
        {
            return ValidEffects;
        }

        public override IContext GetContext()
        {
            return Context;
        }

        public override IStats GetBaseValues()
        {
            return Context.Station.BaseStats;
        }

        public override IEnumerable<Effect> GetValidEffects()
        {
            return ValidEffects;
        }

        public override IEnumerable<Effect> GetValidEffects(IContext context)
        {
            // The given context is ignored; the effects already filtered for this calculator's own
            // context are returned.
            return ValidEffects;
        }

        public override double GetAttribute(Attrib attribute)
        {
            // The base calculation runs once per attribute until the cache is cleared, so the
            // repeated reads inside the production properties do not repeat it.
            if (!_cache.ContainsKey(attribute))
            {
                _cache.Add(attribute, base.GetAttribute(attribute));
            }
            return _cache[attribute];
        }
    }
}

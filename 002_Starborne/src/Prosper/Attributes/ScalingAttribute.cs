/*
 * Describes how one attribute's value grows with level. The chosen AttributeMethod, with Base and
 * parameters A and B, is passed to EffectCalculators.ValueOf, and the integer level is converted
 * to double on the way.
 */
using Newtonsoft.Json;
using Prosper.Commons.Attributes.Calculators;

namespace Prosper.Attributes
{
    public class ScalingAttribute
    {
        public Attrib TargetAttribute { get; set; }
        public double Base { get; set; }
        public double ParameterA { get; set; }
        public double ParameterB { get; set; }
        public AttributeMethod CalculationMethod { get; set; }

        public double GetValueAt(int level)
        {
            return EffectCalculators.ValueOf(CalculationMethod, Base, (double)level, ParameterA, ParameterB);
        }
    }
}

/*
 * Turns an AttributeMethod choice, a base value, a level and up to two parameters A and B into a
 * number. ValueOf maps each listed enum value to one formula. The closed forms compute directly,
 * while the recursive ones step the level down by 1 and build on the result at level 0 or 1.
 * Unlisted enum values throw ArgumentException. All arithmetic is in double, except the factorial
 * method, which casts level and A to int.
 */
using DravaRix;
using System;

namespace Prosper.Commons.Attributes.Calculators
{
    public class EffectCalculators
    {
        /// <summary>
        /// Level arrives as a double; ScalingAttribute passes whole levels. UnmodifiedBase ignores
        /// level, A and B.
        /// </summary>
        public static double ValueOf(AttributeMethod c, double Base, double Level, double A, double B)
        {
            switch (c)
            {
                case AttributeMethod.UnmodifiedBase:
                    return Base;

                case AttributeMethod.BaseScaledByLevel:
                    return BaseScaledByLevel(Base, Level);

                case AttributeMethod.BaseDividedByLevel:
                    return BaseDividedByLevel(Base, Level);

                case AttributeMethod.LevelDividedByBase:
                    return LevelDividedByBase(Base, Level);

                case AttributeMethod.SumOfModifierScaledByLevelAndBase:
                    return SumOfModifierScaledByLevelAndBase(Base, Level, A);

                case AttributeMethod.BaseScaledByModifierAndLevel:
                    return BaseScaledByModifierAndLevel(Base, Level, A);

                case AttributeMethod.BaseDividedByModifierScaledWithLevel:
                    return BaseDividedByModifierScaledWithLevel(Base, Level, A);

                case AttributeMethod.BaseScaledBySumOfModifierScaledWithLevelAndModifier:
                    return BaseScaledBySumOfModifierAndModifierScaledWithLevel(Base, Level, A, B);

                case AttributeMethod.BaseDividedBySumOfModifierScaledWithLevelAndModifier:
                    return BaseDividedBySumOfModifierAndModifierScaledWithLevel(Base, Level, A, B);

                case AttributeMethod.SumOfBaseAndModifierScaledWithSumOfModifierAndLevel:
                    return SumOfBaseAndModifierScaledBySumOfModifierAndLevel(Base, Level, A, B);

                case AttributeMethod.BaseScaledByDivisionOfModifierAndSumOfModifierAndLevel:
                    return BaseScaledByDivisionOfModifierAndSumOfModifierAndLevel(Base, Level, A, B);

                case AttributeMethod.BaseDividedByDivisionOfModifierAndSumOfModifierAndLevel:
                    return BaseDividedByDivisionOfModifierAndSumOfModifierAndLevel(Base, Level, A, B);

                case AttributeMethod.BaseScaledByModifierInPowerOfLevel:
                    return BaseScaledByModifierInPowerOfLevel(Base, Level, A);

                case AttributeMethod.SumOfPreviousConstantsScaledWithLevel:
                    return SumOfPreviousConstantsScaledWithLevel(Base, Level, A);

                case AttributeMethod.SumOfBaseScaledWithValueScaledByLevel:
                    return SumOfBaseScaledWithValueScaledByLevel(Base, Level, A, B);

                case AttributeMethod.SumOfPreviousValueScaledByModifierAndModifier:
                    return SumOfPreviousValueScaledByModifierAndModifier(Base, Level, A, B);

                case AttributeMethod.PreviousValueScaledBySubtractionOfLevelDividedByModifierFromModifier:
                    return PreviousValueScaledBySubtractionOfLevelDividedByModifierFromModifier(Base, Level, A, B);

                case AttributeMethod.ScaledSubtractionOfLevelDividedByModifierFromPreviousValue:
                    return ScaledSubtractionOfLevelDividedByModifierFromPreviousValue(Base, Level, A, B);

                case AttributeMethod.PreviousValueMultipliedByModifierScaledWithLevel:
                    // Called with Level + 1, so ValueOf at level 0 already applies one
                    // multiplication step.
                    return PreviousValueMultipliedByModifierScaledWithLevel(Base, Level + 1, A, B);

                case AttributeMethod.PreviousValueScaledBySumOfLevelDividedByModifierAndModifier:
                    return PreviousValueScaledBySumOfModifierAndLevelDividedByModifier(Base, Level, A, B);

                case AttributeMethod.BaseScaledByFactorialOfModifierDividedByFactorialOfSubtractionOfIncrementedModifierAndLevel:
                    // Level and A are truncated to int here, so an A of 3.7 becomes 3.
                    return BaseScaledByFactorialOfModifierDividedByFactorialOfSubtractionOfIncrementedModifierAndLevel(Base, (int)Level, (int)A);

                default:
                    throw new ArgumentException("Invalid constant parameter: " + c);
            }
        }

        /// <summary>
        /// Sum over k = 1..level of Base*(a + k*b). The stop case returns 0, so Base is never added
        /// on its own. Example: Base 1, a 0, b 1, level 2 gives 1, then 1 + 2 = 3. A fractional
        /// level also stops once it falls to 0 or below.
        /// </summary>
        static double SumOfBaseScaledWithValueScaledByLevel(double Base, double level, double a, double b)
        {
            if (level <= 0)
                return 0;
            else
                return SumOfBaseScaledWithValueScaledByLevel(Base, level - 1, a, b) + Base * (a + level * b);
        }

        /// <summary>
        /// Base plus the sum over k = 1..level of (a*k - 1), where the 1 is subtracted after
        /// multiplying. Example: Base 10, a 2, level 2 gives 10 + 1 + 3 = 14.
        /// </summary>
        static double SumOfPreviousConstantsScaledWithLevel(double Base, double level, double a)
        {
            if (level <= 0)
                return Base;
            else
                return SumOfPreviousConstantsScaledWithLevel(Base, level - 1, a) + (a * level - 1);
        }


        public static double BaseScaledByLevel(double Base, double Level)
        {
            return Base * Level;
        }

        /// <summary>
        /// This is double division, so a Level of 0 gives infinity or NaN rather than an exception.
        /// The same holds for the other divisions in this class.
        /// </summary>
        public static double BaseDividedByLevel(double Base, double Level)
        {
            return Base / Level;
        }

        public static double LevelDividedByBase(double Base, double Level)
        {
            return Level / Base;
        }

        static public double SumOfModifierScaledByLevelAndBase(double Base, double Level, double A)
        {
            // Linear growth: Base 10, A 2, level 3 gives 16.
            return Base + (A * Level);
        }

        public static double BaseScaledByModifierAndLevel(double Base, double Level, double A)
        {
            return Base * A * Level;
        }

        public static double BaseDividedByModifierScaledWithLevel(double Base, double Level, double A)
        {
            return Base / (A * Level);
        }

        public static double BaseScaledBySumOfModifierAndModifierScaledWithLevel(double Base, double Level, double A, double B)
        {
            return Base * (A + B * Level);
        }

        public static double BaseDividedBySumOfModifierAndModifierScaledWithLevel(double Base, double Level, double A, double B)
        {
            return Base / (A + B * Level);
        }

        public static double SumOfBaseAndModifierScaledBySumOfModifierAndLevel(double Base, double Level, double A, double B)
        {
            return Base + A * (B + Level);
        }

        public static double BaseScaledByDivisionOfModifierAndSumOfModifierAndLevel(double Base, double Level, double A, double B)
        {
            return Base * (A / (B + Level));
        }

        public static double BaseDividedByDivisionOfModifierAndSumOfModifierAndLevel(double Base, double Level, double A, double B)
        {
            return Base / (A / (B + Level));
        }

        /// <summary>
        /// Example: Base 100, A 1.1, level 2 gives 121; level 0 returns Base.
        /// </summary>
        public static double BaseScaledByModifierInPowerOfLevel(double Base, double Level, double A)
        {
            return Math.Pow(A, Level) * Base;
        }

        /// <summary>
        /// y0 = Base and yn = A*y(n-1) + B. Example: Base 1, A 2, B 1, level 2 gives 3, then 7. The
        /// stop is an exact Level == 0 test, so Level must be a whole number of zero or more for
        /// the recursion to end.
        /// </summary>
        public static double SumOfPreviousValueScaledByModifierAndModifier(double Base, double Level, double A, double B)
        {
            if (Level == 0)
                return Base;
            else
                return A * SumOfPreviousValueScaledByModifierAndModifier(Base, Level - 1, A, B) + B;
        }

        /// <summary>
        /// Levels of 1 and below return Base, so the first factor is applied at level 2, with yn =
        /// y(n-1)*(A - n/B). Example: Base 100, A 1, B 10, level 3 gives 80, then 56.
        /// </summary>
        public static double PreviousValueScaledBySubtractionOfLevelDividedByModifierFromModifier(double Base, double Level, double A, double B)
        {
            if (Level <= 1)
                return Base;
            else
                return PreviousValueScaledBySubtractionOfLevelDividedByModifierFromModifier(Base, Level - 1, A, B) * (A - (Level / B));
        }

        // y_n = A(y_n-1 - level/B)
        public static double ScaledSubtractionOfLevelDividedByModifierFromPreviousValue(double Base, double Level, double A, double B)
        {
            // Example: Base 10, A 2, B 1, level 1 gives 2*(10 - 1) = 18; level 2 gives 2*(18 - 2)
            // = 32.
            if (Level <= 0)
                return Base;
            else
                return A * (ScaledSubtractionOfLevelDividedByModifierFromPreviousValue(Base, Level - 1, A, B) - (Level / B));
        }

        /// <summary>
        /// yn = y(n-1)*(A + n/B), starting from y0 = Base. Example: Base 1, A 1, B 2, level 2 gives
        /// 1.5, then 3.
        /// </summary>
        public static double PreviousValueScaledBySumOfModifierAndLevelDividedByModifier(double Base, double Level, double A, double B)
        {
            if (Level <= 0)
                return Base;
            else
                return PreviousValueScaledBySumOfModifierAndLevelDividedByModifier(Base, Level - 1, A, B) * (A + (Level / B));
        }

        // y = Base * A! / (A+1-Level)!
        public static double BaseScaledByFactorialOfModifierDividedByFactorialOfSubtractionOfIncrementedModifierAndLevel(double Base, int level, int A)
        {
            // Factorial rejects values below 1, so A must be at least 1 and level at most A.
            // Example: Base 2, A 4, level 2 gives 2*24/6 = 8. Factorial works in int, whose range
            // ends between 12! and 13!.
            return Base * Factorial(A) / Factorial(A + 1 - level);
        }

        /// <summary>
        /// Recursive int factorial: 1 returns 1, each larger value multiplies down to it, and 0 or
        /// a negative value throws ArgumentOutOfRangeException.
        /// </summary>
        static int Factorial(int value)
        {
            if (value <= 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (value == 1)
            {
                return 1;
            }

            return value * Factorial(value - 1);
        }

        /// <summary>
        /// yn = y(n-1)*(A + n*B), starting from y0 = Base. Through ValueOf, level 0 arrives here as
        /// 1, so Base 5, A 1, B 1 gives 5*(1 + 1) = 10.
        /// </summary>
        public static double PreviousValueMultipliedByModifierScaledWithLevel(double Base, double Level, double A, double B)
        {
            if (Level <= 0)
                return Base;
            else
                return PreviousValueMultipliedByModifierScaledWithLevel(Base, Level - 1, A, B) * (A + Level * B);
        }

        /// <summary>
        /// Adds Base*A for each k from 1 to Level with k no greater than B, and plain Base for each
        /// larger k. Example: Base 10, A 2, B 2, level 3 gives 10 + 20 + 20 = 50.
        /// </summary>
        public static double SumPreviousValueByLevelDoubleUntilB(double Base, double Level, double A, double B)
        {
            if (Level <= 0)
                return 0;
            else
                return Base * (Level > B ? 1 : A) + SumPreviousValueByLevelDoubleUntilB(Base, Level - 1, A, B);
        }
    }
}

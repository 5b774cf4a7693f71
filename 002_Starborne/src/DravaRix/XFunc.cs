using System.Collections.Generic;
using System;

namespace DravaRix {
    /// <summary>
    /// Extension methods that build lazy sequences from a function; no call to f runs until the
    /// result is enumerated.
    /// </summary>
    public static class XFunc {

        /// <summary>
        /// Repetitively calls a function and enumerates is results.
        /// This S-shaped function is practically f[start, f[start], f[f[start]], f[f[f[start]]], ..., f[...f[start]...]]
        /// </summary>
        public static IEnumerable<T> Enumerate<T>(this Func<T, T> f, T start, int amount) where T : class {
            if (amount > 0) {
                yield return start;
                var comparer = EqualityComparer<T>.Default;
                for (int i = 1; i < amount; i++) {
                    T next = f(start);
                    // Stops early at a fixed point or a null, so fewer than amount items can come
                    // back.
                    if (comparer.Equals(next, start) || next == null) break;
                    yield return start = next;
                }
            }
        }
        public static IEnumerable<T> Enumerate<T>(this Func<T, T> f, T start, T end, int maxAmount = 65535) where T : class {
            yield return start;
            var comparer = EqualityComparer<T>.Default;
            // maxAmount counts start too, so maxAmount 1 yields only start. Reaching end yields
            // end and then stops.
            while (!comparer.Equals(start, end) && --maxAmount > 0) {
                T next = f(start);
                // A fixed point or a null ends the sequence before end is reached.
                if (comparer.Equals(next, start) || next == null) break;
                yield return start = next;
            }
        }

        /// <summary>
        /// Calls a function for a given amount of evenly spaced values between first and last (inclusive).
        /// When amount is zero, returns an empty sequence.
        /// When amount is 1, returns a single value at the middle of the given range.
        /// </summary>
        public static IEnumerable<T> Enumerate<T>(this Func<float, T> f, float first, float last, int amount) {
            if (amount > 1) {
                // last is reused as the step, and each sample is first + step * i rather than a
                // running sum, so rounding does not accumulate. For example, 0..1 with amount 5
                // gives a step of 0.25 and samples 0, 0.25, 0.5, 0.75, 1.
                last = (last - first) / (amount - 1);
                for (int i = 0; i < amount; i++) {
                    yield return f(first + last * i);
                }
            }
            else if (amount == 1) {
                yield return f((first + last) * 0.5f);
            }
        }
        /// <summary>
        /// Calls a function for each x value in range first..last with a given step (inclusive).
        /// Sign of step is ignored when first > last.
        /// </summary>
        public static IEnumerable<T> Enumerate<T>(this Func<float, T> f, float first, float last, float step) {
            if (step < 0) step = -step;
            if (step > 0) {
                // The count is truncated, and the evenly spaced overload then stretches the
                // spacing to land exactly on last. For example, a distance of 1 with step 0.3
                // gives a count of 4 and a spacing of 1/3, not 0.3.
                return f.Enumerate(first, last, (int)(XFloat.GetDistance(first, last) / step + 1));
            }
            else {
                return EmptySequence.Of<T>();
            }
        }
        /// <summary>
        /// Calls a function for a given amount of evenly spaced values between first and last (inclusive).
        /// When amount is zero, returns an empty sequence.
        /// When amount is 1, returns a single value at the middle of the given range.
        /// </summary>
        public static IEnumerable<T> Enumerate<T>(this Func<double, T> f, double first, double last, int amount) {
            if (amount > 1) {
                last = (last - first) / (amount - 1);
                for (int i = 0; i < amount; i++) {
                    yield return f(first + last * i);
                }
            }
            else if (amount == 1) {
                yield return f((first + last) * 0.5);
            }
        }
        /// <summary>
        /// Calls a function for each x value in range first..last with a given step (inclusive).
        /// Sign of step is ignored when first > last.
        /// </summary>
        public static IEnumerable<T> Enumerate<T>(this Func<double, T> f, double first, double last, double step) {
            if (step < 0) step = -step;
            // Same count rule as the float overload: the spacing actually used can differ from
            // step.
            if (step > 0) return f.Enumerate(first, last, (int)(XDouble.GetDistance(first, last) / step + 1));
            else return EmptySequence.Of<T>();
        }

        /// <summary>
        /// Calls a function for an amount times and enumerates its results.
        /// </summary>
        public static IEnumerable<T> Enumerate<T>(this Func<int, T> f, int amount, int startIndex = 0) 
            {
            // amount becomes the exclusive end index, so amount 3 from startIndex 5 gives 5, 6, 7;
            // amount -3 counts down and gives 5, 4, 3; amount 0 gives nothing.
            amount += startIndex;
            
            if (startIndex < amount)
            for (int i = startIndex; i < amount; i++) yield return f(i);
            else for (int i = startIndex; i > amount; i--) yield return f(i);
        }
        /// <summary>
        /// Repetitively calls a function and enumerates is results.
        /// This S-shaped function is practically f[f[initial], f[f[initial]], f[f[f[initial]]], ..., f[...f[initial]...]]
        /// </summary>
        public static IEnumerable<T> EnumerateChain<T>(this Func<T, T> f, int amount, T initial = default) {
            // initial itself is never yielded; the first item is f(initial), and an amount of 0 or
            // less gives an empty sequence.
            if (amount >= 0) {
                T current = initial;
                for (int i = 0; i < amount; i++) yield return current = f(current);
            }
        }
        /// <summary>
        /// Enumerates a function results for each given input, with a limit.
        /// </summary>
        /// <param name="max">Maximum amount of inputs to process</param>
        public static IEnumerable<Tout> Enumerate<Tin, Tout>(this Func<Tin, Tout> f, IEnumerable<Tin> inputs, int max) {
            int i = 0;
            foreach (Tin input in inputs) {
                // The check runs after the next input has been read, so one input beyond max is
                // pulled from the source. A max of 0 or less yields nothing.
                if (i >= max) break;
                yield return f(input);
                i++;
            }
        }

        public static IEnumerable<T> Enumerate<I, T>(this Func<I, T> f, ICollection<I> inputs) {
            foreach (I input in inputs) yield return f(input);
        }
        /// <summary>
        /// Enumerates a function results for each given input, with a limit.
        /// </summary>
        /// <param name="max">Maximum amount of inputs to process</param>
        public static IEnumerable<T> Enumerate<I, T>(this Func<I, int, T> f, IEnumerable<I> inputs, int max) {
            int i = 0;
            foreach (I input in inputs) {
                if (i >= max) break;
                // The index is the position among processed inputs, starting at 0.
                yield return f(input, i++);
            }
        }

        public static IEnumerable<T> Enumerate<I, T>(this Func<I, int, T> f, ICollection<I> inputs) {
            int i = 0;
            foreach (I input in inputs) yield return f(input, i++);
        }
    }
}

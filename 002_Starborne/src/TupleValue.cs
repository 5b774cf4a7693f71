/*
 * Gathers factory and extension helpers for building value tuples and reading fields out of
 * sequences of them, along with the two-field struct TupleValue<T, U>. The From overloads forward
 * their arguments to a constructor. The GetFirst, GetLast and ValuesAt or GetValues extensions
 * choose a start index, either 0, Count minus the tuple size, or the caller's index, and pass the
 * source and that index to a tuple constructor. The Select helpers project one field out of each
 * tuple lazily through LINQ. The struct keeps two public fields of possibly different types and
 * supports equality, hashing, conversion to and from Tuple<T, U>, and implicit conversion to
 * either field's type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class TupleValue
{
    /// <summary>
    /// Type arguments are inferred from the arguments, so From(1, "a") gives a TupleValue&lt;int,
    /// string&gt; with First 1 and Second "a".
    /// </summary>
    public static TupleValue<T, U> From<T, U>(T first, U second)
    {
        return new TupleValue<T, U>(first, second);
    }

    public static TupleValue<T, U, K> From<T, U, K>(T first, U second, K third)
    {
        return new TupleValue<T, U, K>(first, second, third);
    }

    public static TupleValue<T, U, K, L> From<T, U, K, L>(T first, U second, K third, L fourth)
    {
        return new TupleValue<T, U, K, L>(first, second, third, fourth);
    }

    public static TupleValue<T, U, K, L, N> From<T, U, K, L, N>(T first, U second, K third, L fourth, N fifth)
    {
        return new TupleValue<T, U, K, L, N>(first, second, third, fourth, fifth);
    }

    /// <summary>
    /// Both arguments share one type parameter T and go to a TupleValue2&lt;T&gt; rather than the
    /// two-type struct.
    /// </summary>
    public static TupleValue2<T> From<T>(T first, T second)
    {
        return new TupleValue2<T>(first, second);
    }

    public static TupleValue3<T> From<T>(T first, T second, T third)
    {
        return new TupleValue3<T>(first, second, third);
    }

    public static TupleValue4<T> From<T>(T first, T second, T third, T fourth)
    {
        return new TupleValue4<T>(first, second, third, fourth);
    }

    public static TupleValue5<T> From<T>(T first, T second, T third, T fourth, T fifth)
    {
        return new TupleValue5<T>(first, second, third, fourth, fifth);
    }

    // Tuple2
    public static TupleValue2<T> GetFirst2Values<T>(this IEnumerable enumerable)
    {
        return new TupleValue2<T>(enumerable);
    }

    public static TupleValue2<T> GetFirst2Values<T>(this IEnumerable<T> enumerable)
    {
        return new TupleValue2<T>(enumerable);
    }

    public static TupleValue2<T> GetFirst2Values<T>(this IList list)
    {
        return new TupleValue2<T>(list, 0);
    }

    public static TupleValue2<T> GetFirst2Values<T>(this IList<T> list)
    {
        return new TupleValue2<T>(list, 0);
    }

    public static TupleValue2<T> GetLast2Values<T>(this IList list)
    {
        // Starts two places before the end, so a five-item list passes 3; a list with fewer than
        // two items passes a negative index, and a null list throws on Count before any
        // constructor runs.
        return new TupleValue2<T>(list, list.Count - 2);
    }

    public static TupleValue2<T> GetLast2Values<T>(this IList<T> list)
    {
        return new TupleValue2<T>(list, list.Count - 2);
    }

    public static TupleValue2<T> Get2ValuesAt<T>(this IList list, int index)
    {
        return new TupleValue2<T>(list, index);
    }

    public static TupleValue2<T> Get2ValuesAt<T>(this IList<T> list, int index)
    {
        return new TupleValue2<T>(list, index);
    }

    /// <summary>
    /// Takes only an untyped IList because the two elements are cast to different types; element 0
    /// becomes First and element 1 Second.
    /// </summary>
    public static TupleValue<T, U> GetFirstValues<T, U>(this IList list)
    {
        return new TupleValue<T, U>(list, 0);
    }

    public static TupleValue<T, U> GetLastValues<T, U>(this IList list)
    {
        // For a list [a, b, c] the start is 1, giving First b and Second c. With one item the
        // start is -1, which the constructor clamps to 0, so First is that item and Second is
        // default(U). A null list throws NullReferenceException on Count, whereas GetFirstValues
        // passes 0 and gets an all-default result.
        return new TupleValue<T, U>(list, list.Count - 2);
    }

    public static TupleValue<T, U> GetValues<T, U>(this IList list, int index)
    {
        // The index goes to the constructor unchanged; the last position gives First the last
        // element and Second default(U), and an index at or past Count gives both defaults.
        return new TupleValue<T, U>(list, index);
    }

    // Tuple3
    public static TupleValue3<T> GetFirst3Values<T>(this IEnumerable enumerable)
    {
        return new TupleValue3<T>(enumerable);
    }

    public static TupleValue3<T> GetFirst3Values<T>(this IEnumerable<T> enumerable)
    {
        return new TupleValue3<T>(enumerable);
    }

    public static TupleValue3<T> GetFirst3Values<T>(this IList list)
    {
        return new TupleValue3<T>(list, 0);
    }

    public static TupleValue3<T> GetFirst3Values<T>(this IList<T> list)
    {
        return new TupleValue3<T>(list, 0);
    }

    public static TupleValue3<T> GetLast3Values<T>(this IList list)
    {
        return new TupleValue3<T>(list, list.Count - 3);
    }

    public static TupleValue3<T> GetLast3Values<T>(this IList<T> list)
    {
        return new TupleValue3<T>(list, list.Count - 3);
    }

    public static TupleValue3<T> Get3ValuesAt<T>(this IList list, int index)
    {
        return new TupleValue3<T>(list, index);
    }

    public static TupleValue3<T> Get3ValuesAt<T>(this IList<T> list, int index)
    {
        return new TupleValue3<T>(list, index);
    }

    public static TupleValue<T, U, K> GetFirstValues<T, U, K>(this IList list)
    {
        return new TupleValue<T, U, K>(list, 0);
    }

    public static TupleValue<T, U, K> GetLastValues<T, U, K>(this IList list)
    {
        // The start is Count minus 3, so a seven-item list supplies positions 4, 5 and 6.
        return new TupleValue<T, U, K>(list, list.Count - 3);
    }

    public static TupleValue<T, U, K> GetValues<T, U, K>(this IList list, int index)
    {
        return new TupleValue<T, U, K>(list, index);
    }

    // Tuple4
    public static TupleValue4<T> GetFirst4Values<T>(this IEnumerable enumerable)
    {
        return new TupleValue4<T>(enumerable);
    }

    public static TupleValue4<T> GetFirst4Values<T>(this IEnumerable<T> enumerable)
    {
        return new TupleValue4<T>(enumerable);
    }

    public static TupleValue4<T> GetFirst4Values<T>(this IList list)
    {
        return new TupleValue4<T>(list, 0);
    }

    public static TupleValue4<T> GetFirst4Values<T>(this IList<T> list)
    {
        return new TupleValue4<T>(list, 0);
    }

    public static TupleValue4<T> GetLast4Values<T>(this IList list)
    {
        return new TupleValue4<T>(list, list.Count - 4);
    }

    public static TupleValue4<T> GetLast4Values<T>(this IList<T> list)
    {
        return new TupleValue4<T>(list, list.Count - 4);
    }

    public static TupleValue4<T> Get4ValuesAt<T>(this IList list, int index)
    {
        return new TupleValue4<T>(list, index);
    }

    public static TupleValue4<T> Get4ValuesAt<T>(this IList<T> list, int index)
    {
        return new TupleValue4<T>(list, index);
    }

    public static TupleValue<T, U, K, L> GetFirstValues<T, U, K, L>(this IList list)
    {
        return new TupleValue<T, U, K, L>(list, 0);
    }

    public static TupleValue<T, U, K, L> GetLastValues<T, U, K, L>(this IList list)
    {
        return new TupleValue<T, U, K, L>(list, list.Count - 4);
    }

    public static TupleValue<T, U, K, L> GetValues<T, U, K, L>(this IList list, int index)
    {
        return new TupleValue<T, U, K, L>(list, index);
    }

    // Tuple5
    public static TupleValue5<T> GetFirst5Values<T>(this IEnumerable enumerable)
    {
        return new TupleValue5<T>(enumerable);
    }

    public static TupleValue5<T> GetFirst5Values<T>(this IEnumerable<T> enumerable)
    {
        return new TupleValue5<T>(enumerable);
    }

    public static TupleValue5<T> GetFirst5Values<T>(this IList list)
    {
        return new TupleValue5<T>(list, 0);
    }

    public static TupleValue5<T> GetFirst5Values<T>(this IList<T> list)
    {
        return new TupleValue5<T>(list, 0);
    }

    public static TupleValue5<T> GetLast5Values<T>(this IList list)
    {
        return new TupleValue5<T>(list, list.Count - 5);
    }

    public static TupleValue5<T> GetLast5Values<T>(this IList<T> list)
    {
        return new TupleValue5<T>(list, list.Count - 5);
    }

    public static TupleValue5<T> Get5ValuesAt<T>(this IList list, int index)
    {
        return new TupleValue5<T>(list, index);
    }

    public static TupleValue5<T> Get5ValuesAt<T>(this IList<T> list, int index)
    {
        return new TupleValue5<T>(list, index);
    }

    public static TupleValue<T, U, K, L, N> GetFirstValues<T, U, K, L, N>(this IList list)
    {
        return new TupleValue<T, U, K, L, N>(list, 0);
    }

    public static TupleValue<T, U, K, L, N> GetLastValues<T, U, K, L, N>(this IList list)
    {
        // The start is Count minus 5, so a list of exactly five items starts at 0 and supplies all
        // of them.
        return new TupleValue<T, U, K, L, N>(list, list.Count - 5);
    }

    public static TupleValue<T, U, K, L, N> GetValues<T, U, K, L, N>(this IList list, int index)
    {
        return new TupleValue<T, U, K, L, N>(list, index);
    }

    public static IEnumerable<T> SelectFirst<T, U>(this IEnumerable<TupleValue<T, U>> arr)
    {
        // Select is deferred: nothing is read from arr until the result is enumerated, and each
        // new enumeration reads arr again.
        return arr.Select(t => t.First);
    }

    public static IEnumerable<T> SelectFirst<T, U, K>(this IEnumerable<TupleValue<T, U, K>> arr)
    {
        return arr.Select(t => t.First);
    }

    public static IEnumerable<T> SelectFirst<T, U, K, L>(this IEnumerable<TupleValue<T, U, K, L>> arr)
    {
        return arr.Select(t => t.First);
    }

    public static IEnumerable<T> SelectFirst<T, U, K, L, N>(this IEnumerable<TupleValue<T, U, K, L, N>> arr)
    {
        return arr.Select(t => t.First);
    }
    public static IEnumerable<U> SelectSecond<T, U>(this IEnumerable<TupleValue<T, U>> arr)
    {
        return arr.Select(t => t.Second);
    }

    public static IEnumerable<U> SelectSecond<T, U, K>(this IEnumerable<TupleValue<T, U, K>> arr)
    {
        return arr.Select(t => t.Second);
    }

    public static IEnumerable<U> SelectSecond<T, U, K, L>(this IEnumerable<TupleValue<T, U, K, L>> arr)
    {
        return arr.Select(t => t.Second);
    }

    public static IEnumerable<U> SelectSecond<T, U, K, L, N>(this IEnumerable<TupleValue<T, U, K, L, N>> arr)
    {
        return arr.Select(t => t.Second);
    }
    public static IEnumerable<K> SelectThird<T, U, K>(this IEnumerable<TupleValue<T, U, K>> arr)
    {
        return arr.Select(t => t.Third);
    }

    public static IEnumerable<K> SelectThird<T, U, K, L>(this IEnumerable<TupleValue<T, U, K, L>> arr)
    {
        return arr.Select(t => t.Third);
    }

    public static IEnumerable<K> SelectThird<T, U, K, L, N>(this IEnumerable<TupleValue<T, U, K, L, N>> arr)
    {
        return arr.Select(t => t.Third);
    }
    public static IEnumerable<L> SelectFourth<T, U, K, L>(this IEnumerable<TupleValue<T, U, K, L>> arr)
    {
        return arr.Select(t => t.Fourth);
    }

    public static IEnumerable<L> SelectFourth<T, U, K, L, N>(this IEnumerable<TupleValue<T, U, K, L, N>> arr)
    {
        return arr.Select(t => t.Fourth);
    }
    /// <summary>
    /// Only the five-type overload exists here, since the shorter tuples have no Fifth field.
    /// </summary>
    public static IEnumerable<N> SelectFifth<T, U, K, L, N>(this IEnumerable<TupleValue<T, U, K, L, N>> arr)
    {
        return arr.Select(t => t.Fifth);
    }

    // Element
    public static IEnumerable<T> SelectElement<T>(this IEnumerable<TupleValue2<T>> arr, int index)
    {
        // The index is captured by the lambda and handed to each tuple's indexer only when the
        // result is enumerated, so every element is read at the same position.
        return arr.Select(t => t[index]);
    }

    public static IEnumerable<T> SelectElement<T>(this IEnumerable<TupleValue3<T>> arr, int index)
    {
        return arr.Select(t => t[index]);
    }

    public static IEnumerable<T> SelectElement<T>(this IEnumerable<TupleValue4<T>> arr, int index)
    {
        return arr.Select(t => t[index]);
    }

    public static IEnumerable<T> SelectElement<T>(this IEnumerable<TupleValue5<T>> arr, int index)
    {
        return arr.Select(t => t[index]);
    }
}

/// <summary>
/// A value-type pair with public mutable fields of independent types; copies are independent, so
/// changing a field on a copy leaves the original unchanged.
/// </summary>
public struct TupleValue<T, U> : IEnumerable
{
    public T First;
    public U Second;

    public TupleValue(T first, U second)
    {
        First = first;
        Second = second;
    }

    /// <summary>
    /// A null or empty enumerable leaves both fields default, a single element sets First only, and
    /// elements after the second are never read. Each return path assigns both fields, and the
    /// casts throw InvalidCastException when an element is not of the expected type.
    /// </summary>
    public TupleValue(IEnumerable enumerable)
    {
        if (enumerable != null)
        {
            var enumerator = enumerable.GetEnumerator();
            if (enumerator.MoveNext())
            {
                First = (T)enumerator.Current;
                if (enumerator.MoveNext())
                {
                    Second = (U)enumerator.Current;
                    return;
                }
                Second = default(U);
                return;
            }
        }
        First = default(T);
        Second = default(U);
    }

    /// <summary>
    /// A negative startIndex is clamped to 0, and a startIndex at or past Count yields two
    /// defaults; with list [x, y, z] and startIndex 2, First is z and Second is default(U).
    /// </summary>
    public TupleValue(IList list, int startIndex = 0)
    {
        if (list != null)
        {
            if (startIndex < 0)
                startIndex = 0;
            if (startIndex < list.Count)
            {
                First = (T)list[startIndex];
                if ((++startIndex) < list.Count)
                {
                    Second = (U)list[startIndex];
                    return;
                }
                Second = default(U);
                return;
            }
        }
        First = default(T);
        Second = default(U);
    }

    /// <summary>
    /// Lets the pair be used where a T is expected, giving First and dropping Second; the U
    /// conversion below does the same for Second.
    /// </summary>
    public static implicit operator T(TupleValue<T, U> tuple)
    {
        return tuple.First;
    }

    public static implicit operator U(TupleValue<T, U> tuple)
    {
        return tuple.Second;
    }

    /// <summary>
    /// Allocates a new Tuple holding the two current field values.
    /// </summary>
    public static explicit operator Tuple<T, U>(TupleValue<T, U> value)
    {
        return new Tuple<T, U>(value.First, value.Second);
    }

    /// <summary>
    /// Reads First and Second from the Tuple, so a null Tuple&lt;T, U&gt; throws
    /// NullReferenceException here.
    /// </summary>
    public static implicit operator TupleValue<T, U>(Tuple<T, U> value)
    {
        return new TupleValue<T, U>(value.First, value.Second);
    }

	/// <summary>
	/// Get the specified first and second.
	/// </summary>
	/// <param name="first">First.</param>
	/// <param name="second">Second.</param>
    public void Get(out T first, out U second)
    {
        first = First;
        second = Second;
    }

	/// <summary>
	/// Gets the enumerator.
	/// </summary>
	/// <returns>The enumerator.</returns>
    public IEnumerator GetEnumerator()
    {
        // Enumerates First and then Second as objects, boxing value-type fields, since only the
        // non-generic IEnumerable is implemented.
        yield return First;
        yield return Second;
    }

    /// <summary>
    /// Compares field by field with each type's default equality comparer, so two null fields count
    /// as equal and reference fields compare through their Equals.
    /// </summary>
    public static bool operator ==(TupleValue<T, U> lhs, TupleValue<T, U> rhs)
    {
        return EqualityComparer<T>.Default.Equals(lhs.First, rhs.First)
            && EqualityComparer<U>.Default.Equals(lhs.Second, rhs.Second);
    }

    public static bool operator !=(TupleValue<T, U> lhs, TupleValue<T, U> rhs)
    {
        // The negation of ==, so for any pair exactly one of the two operators returns true.
        return !EqualityComparer<T>.Default.Equals(lhs.First, rhs.First)
            || !EqualityComparer<U>.Default.Equals(lhs.Second, rhs.Second);
    }

    /// <summary>
    /// Returns false for null and for any object that is not this exact TupleValue&lt;T, U&gt;
    /// instantiation, such as a TupleValue&lt;int, long&gt; compared with a TupleValue&lt;int,
    /// int&gt;.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is TupleValue<T, U>)
        {
            var o = (TupleValue<T, U>)obj;
            return EqualityComparer<T>.Default.Equals(First, o.First)
                && EqualityComparer<U>.Default.Equals(Second, o.Second);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Adds First's hash to 31 times Second's hash, so hashes 5 and 2 give 5 + 62 = 67, and
        // swapping them gives 2 + 155 = 157. Pairs equal under Equals get equal hashes because
        // both methods use the same comparers.
        return EqualityComparer<T>.Default.GetHashCode(First) + EqualityComparer<U>.Default.GetHashCode(Second) * 31;
    }

    public override string ToString()
    {
        // Prints text such as "<3,abc>" for First 3 and Second "abc".
        return string.Format("<{0},{1}>", First, Second);
    }
}

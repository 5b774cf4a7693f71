/*
 * Holds five values of one type T in public mutable fields, filled from five arguments, one shared
 * value, a factory, a sequence or a list slice. The fields can then be read or written by position
 * through the indexer, unpacked with Get, enumerated in field order, converted to a five-item
 * Tuple or TupleValue, or formatted as text. The sequence and list constructors take at most five
 * elements, and any field without a matching element keeps default(T).
 */
using System;
using System.Collections;
using System.Collections.Generic;

public sealed class Tuple5<T> : IEnumerable<T>, IEnumerable
{
    public T First;
    public T Second;
    public T Third;
    public T Fourth;
    public T Fifth;

    public Tuple5(T first, T second, T third, T fourth, T fifth)
    {
        First = first;
        Second = second;
        Third = third;
        Fourth = fourth;
        Fifth = fifth;
    }

    /// <summary>
    /// Every field receives the same value, so for a reference type all five fields point to one
    /// object; the Func constructor gives five separate results instead.
    /// </summary>
    public Tuple5(T initialValue)
    {
        First = initialValue;
        Second = initialValue;
        Third = initialValue;
        Fourth = initialValue;
        Fifth = initialValue;
    }

    /// <summary>
    /// The factory is called five times in field order, First to Fifth, so each field holds its own
    /// result; a factory returning 1, 2, 3, ... gives First 1 through Fifth 5.
    /// </summary>
    public Tuple5(Func<T> instantiator)
    {
        First = instantiator();
        Second = instantiator();
        Third = instantiator();
        Fourth = instantiator();
        Fifth = instantiator();
    }

    /// <summary>
    /// Reads at most five elements and stops at the first MoveNext that returns false, so a
    /// three-element sequence fills First to Third and leaves Fourth and Fifth at default(T). Each
    /// element is cast to T, which throws InvalidCastException on an element of another type, and a
    /// null argument throws at GetEnumerator.
    /// </summary>
    public Tuple5(IEnumerable enumerable)
    {
        IEnumerator enumerator = enumerable.GetEnumerator();
        if (enumerator.MoveNext())
        {
            First = (T)enumerator.Current;
            if (enumerator.MoveNext())
            {
                Second = (T)enumerator.Current;
                if (enumerator.MoveNext())
                {
                    Third = (T)enumerator.Current;
                    if (enumerator.MoveNext())
                    {
                        Fourth = (T)enumerator.Current;
                        if (enumerator.MoveNext())
                        {
                            Fifth = (T)enumerator.Current;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same nested read without casts; elements beyond the fifth are never requested, so an endless
    /// sequence still returns after five reads.
    /// </summary>
    public Tuple5(IEnumerable<T> enumerable)
    {
        IEnumerator<T> enumerator = enumerable.GetEnumerator();
        if (enumerator.MoveNext())
        {
            First = enumerator.Current;
            if (enumerator.MoveNext())
            {
                Second = enumerator.Current;
                if (enumerator.MoveNext())
                {
                    Third = enumerator.Current;
                    if (enumerator.MoveNext())
                    {
                        Fourth = enumerator.Current;
                        if (enumerator.MoveNext())
                        {
                            Fifth = enumerator.Current;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null list returns at once with all fields at default(T), and a negative startIndex is
    /// clamped to 0. Each step pre-increments startIndex and checks it against Count before
    /// reading, so a three-item list with startIndex 1 gives First list[1], Second list[2], and the
    /// rest stay default.
    /// </summary>
    public Tuple5(IList list, int startIndex = 0)
    {
        if (list == null)
            // Default contructor
            return;
        if (startIndex < 0)
            startIndex = 0;
        if (startIndex < list.Count)
        {
            First = (T)list[startIndex];
            if ((++startIndex) < list.Count)
            {
                Second = (T)list[startIndex];
                if ((++startIndex) < list.Count)
                {
                    Third = (T)list[startIndex];
                    if ((++startIndex) < list.Count)
                    {
                        Fourth = (T)list[startIndex];
                        if ((++startIndex) < list.Count)
                        {
                            Fifth = (T)list[startIndex];
                        }
                    }
                }
            }
        }
    }

    public Tuple5(IList<T> list, int startIndex = 0)
    {
        if (list == null)
            // Default contructor
            return;
        if (startIndex < 0)
            startIndex = 0;
        if (startIndex < list.Count)
        {
            First = list[startIndex];
            if ((++startIndex) < list.Count)
            {
                Second = list[startIndex];
                if ((++startIndex) < list.Count)
                {
                    Third = list[startIndex];
                    if ((++startIndex) < list.Count)
                    {
                        Fourth = list[startIndex];
                        if ((++startIndex) < list.Count)
                        {
                            Fifth = list[startIndex];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Positions 0 to 4 map to First to Fifth; reading any other index returns default(T) rather
    /// than throwing.
    /// </summary>
    public T this[int index]
    {
        get
        {
            return index == 0
                ? First
                : (index == 1
                   ? Second
                   : (index == 2
                      ? Third
                      : (index == 3
                         ? Fourth
                         : (index == 4
                            ? Fifth
                            : default(T)))));
        }
        set
        {
            switch (index)
            {
                case 0:
                    First = value;
                    break;
                case 1:
                    Second = value;
                    break;
                case 2:
                    Third = value;
                    break;
                case 3:
                    Fourth = value;
                    break;
                case 4:
                    Fifth = value;
                    break;
                // Any index outside 0 to 4, such as -1 or 5, writes the value into all five
                // fields.
                default:
                    First = Second = Third = Fourth = Fifth = value;
                    break;
            }
        }
    }

	/// <summary>
	/// Get the specified first, second, third, fourth and fifth.
	/// </summary>
	/// <param name="first">First.</param>
	/// <param name="second">Second.</param>
	/// <param name="third">Third.</param>
	/// <param name="fourth">Fourth.</param>
	/// <param name="fifth">Fifth.</param>
    public void Get(out T first, out T second, out T third, out T fourth, out T fifth)
    {
        first = First;
        second = Second;
        third = Third;
        fourth = Fourth;
        fifth = Fifth;
    }

	/// <summary>
	/// Gets the enumerator.
	/// </summary>
	/// <returns>The enumerator.</returns>
    public IEnumerator<T> GetEnumerator()
    {
        // Each field is read only when enumeration reaches its yield, so a field changed mid-loop
        // shows its new value when its turn comes.
        yield return First;
        yield return Second;
        yield return Third;
        yield return Fourth;
        yield return Fifth;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        yield return First;
        yield return Second;
        yield return Third;
        yield return Fourth;
        yield return Fifth;
    }

    public static implicit operator Tuple<T, T, T, T, T>(Tuple5<T> tuple)
    {
        // Copies the five fields into a new Tuple; converting a null Tuple5 throws
        // NullReferenceException on the first field read.
        return new Tuple<T, T, T, T, T>(tuple.First, tuple.Second, tuple.Third, tuple.Fourth, tuple.Fifth);
    }

    public static implicit operator TupleValue<T, T, T, T, T>(Tuple5<T> tuple)
    {
        return new TupleValue<T, T, T, T, T>(tuple.First, tuple.Second, tuple.Third, tuple.Fourth, tuple.Fifth);
    }

    public override string ToString()
    {
        // Formats the fields in order inside angle brackets, so 1, 2, 3, 4, 5 becomes
        // "<1,2,3,4,5>", and a null field prints as an empty slot.
        return string.Format("<{0},{1},{2},{3},{4}>", First, Second, Third, Fourth, Fifth);
    }
}

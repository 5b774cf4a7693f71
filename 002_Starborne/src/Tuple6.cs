/*
 * Holds six values of one type T in public mutable fields, filled from six arguments, one shared
 * value, a factory called six times, a sequence or a list starting at an index. Sequence and list
 * sources supply at most six elements, and any field they cannot reach keeps default(T).
 * Afterwards the fields are reachable by name, by position through the indexer, through Get's out
 * parameters or by enumeration in field order. The whole can also be converted to a six-item Tuple
 * or formatted as text.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public sealed class Tuple6<T> : IEnumerable<T>, IEnumerable
{
    public T First;
    public T Second;
    public T Third;
    public T Fourth;
    public T Fifth;
    public T Sixth;

    public Tuple6(T first, T second, T third, T fourth, T fifth, T sixth)
    {
        First = first;
        Second = second;
        Third = third;
        Fourth = fourth;
        Fifth = fifth;
        Sixth = sixth;
    }

    /// <summary>
    /// One value is stored six times; for a reference type all six fields then share the same
    /// object.
    /// </summary>
    public Tuple6(T initialValue)
    {
        First = initialValue;
        Second = initialValue;
        Third = initialValue;
        Fourth = initialValue;
        Fifth = initialValue;
        Sixth = initialValue;
    }

    /// <summary>
    /// The instantiator runs six times, in order First through Sixth, so a factory that counts up
    /// from 10 gives First 10 and Sixth 15.
    /// </summary>
    public Tuple6(Func<T> instantiator)
    {
        First = instantiator();
        Second = instantiator();
        Third = instantiator();
        Fourth = instantiator();
        Fifth = instantiator();
        Sixth = instantiator();
    }

    /// <summary>
    /// Each element is cast to T, so a mixed object sequence throws InvalidCastException at the
    /// first element of another type. Reading stops at the first MoveNext that returns false, and a
    /// seventh element is never requested.
    /// </summary>
    public Tuple6(IEnumerable enumerable)
    {
        var enumerator = enumerable.GetEnumerator();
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
                            if (enumerator.MoveNext())
                            {
                                Sixth = (T)enumerator.Current;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads up to six elements without casting; a four-element sequence fills First to Fourth, and
    /// Fifth and Sixth remain default(T).
    /// </summary>
    public Tuple6(IEnumerable<T> enumerable)
    {
        var enumerator = enumerable.GetEnumerator();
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
                            if (enumerator.MoveNext())
                            {
                                Sixth = enumerator.Current;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null list leaves every field at default(T), and a negative startIndex is clamped to 0. For
    /// an eight-item list with startIndex 4, First to Fourth get list[4] to list[7], and Fifth and
    /// Sixth stay default; a startIndex at or past Count leaves all six at default.
    /// </summary>
    public Tuple6(IList list, int startIndex = 0)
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
                            if ((++startIndex) < list.Count)
                            {
                                Sixth = (T)list[startIndex];
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same walk over a typed list without casts; startIndex 0 on a six-item list fills every
    /// field, list[0] into First through list[5] into Sixth.
    /// </summary>
    public Tuple6(IList<T> list, int startIndex = 0)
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
                            if ((++startIndex) < list.Count)
                            {
                                Sixth = list[startIndex];
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Indexes 0 to 5 map to First to Sixth; any other index yields default(T), so reading 6 or -1
    /// gives 0 when T is int.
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
                     : (index == 5
                      ? Sixth
                      : default(T))))));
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
                case 5:
                    Sixth = value;
                    break;
                // An index outside 0 to 5 stores the value in all six fields through the chained
                // assignment.
                default:
                    First = Second = Third = Fourth = Fifth = Sixth = value;
                    break;
            }
        }
    }

	/// <summary>
	/// Get the specified first, second, third, fourth, fifth and sixth.
	/// </summary>
	/// <param name="first">First.</param>
	/// <param name="second">Second.</param>
	/// <param name="third">Third.</param>
	/// <param name="fourth">Fourth.</param>
	/// <param name="fifth">Fifth.</param>
	/// <param name="sixth">Sixth.</param>
    public void Get(out T first, out T second, out T third, out T fourth, out T fifth, out T sixth)
    {
        first = First;
        second = Second;
        third = Third;
        fourth = Fourth;
        fifth = Fifth;
        sixth = Sixth;
    }

	/// <summary>
	/// Gets the enumerator.
	/// </summary>
	/// <returns>The enumerator.</returns>
    public IEnumerator<T> GetEnumerator()
    {
        // Each field is read only when enumeration reaches its yield, so the sequence reflects the
        // fields as they are at that moment.
        yield return First;
        yield return Second;
        yield return Third;
        yield return Fourth;
        yield return Fifth;
        yield return Sixth;
    }

    /// <summary>
    /// Yields the same six fields in the same order as the generic enumerator, with value-type
    /// fields boxed to object.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        yield return First;
        yield return Second;
        yield return Third;
        yield return Fourth;
        yield return Fifth;
        yield return Sixth;
    }

    public static implicit operator Tuple<T, T, T, T, T, T>(Tuple6<T> tuple)
    {
        // Builds a new Tuple from the current fields; later assignments to this object's fields do
        // not change it.
        return new Tuple<T, T, T, T, T, T>(tuple.First, tuple.Second, tuple.Third, tuple.Fourth, tuple.Fifth, tuple.Sixth);
    }

    public override string ToString()
    {
        // Produces text such as "<1,2,3,4,5,6>" for int fields, with a null field shown as nothing
        // between commas.
        return string.Format("<{0},{1},{2},{3},{4},{5}>", First, Second, Third, Fourth, Fifth, Sixth);
    }
}

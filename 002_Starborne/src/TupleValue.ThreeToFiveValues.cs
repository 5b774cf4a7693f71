using System.Collections;

// The three- to five-value members of the TupleValue family; value types like the two-value TupleValue, so
// assignment copies every field. The list constructor follows the two-value rules: a null list or a
// start at or past Count gives defaults, and a negative start is clamped to 0.

/// <summary>
/// Three values of types T, U and K, read and written through the public fields.
/// </summary>
public struct TupleValue<T, U, K>
{
    public T First;
    public U Second;
    public K Third;

    public TupleValue(T first, U second, K third)
    {
        First = first;
        Second = second;
        Third = third;
    }

    public TupleValue(IList list, int startIndex = 0)
    {
        if (list == null)
            return;
        if (startIndex < 0)
            startIndex = 0;
        if (startIndex < list.Count)
            First = (T)list[startIndex];
        if (++startIndex < list.Count)
            Second = (U)list[startIndex];
        if (++startIndex < list.Count)
            Third = (K)list[startIndex];
    }
}

/// <summary>
/// Four values of types T, U, K and L, read and written through the public fields.
/// </summary>
public struct TupleValue<T, U, K, L>
{
    public T First;
    public U Second;
    public K Third;
    public L Fourth;

    public TupleValue(T first, U second, K third, L fourth)
    {
        First = first;
        Second = second;
        Third = third;
        Fourth = fourth;
    }

    public TupleValue(IList list, int startIndex = 0)
    {
        if (list == null)
            return;
        if (startIndex < 0)
            startIndex = 0;
        if (startIndex < list.Count)
            First = (T)list[startIndex];
        if (++startIndex < list.Count)
            Second = (U)list[startIndex];
        if (++startIndex < list.Count)
            Third = (K)list[startIndex];
        if (++startIndex < list.Count)
            Fourth = (L)list[startIndex];
    }
}

/// <summary>
/// Five values of types T, U, K, L and N, read and written through the public fields.
/// </summary>
public struct TupleValue<T, U, K, L, N>
{
    public T First;
    public U Second;
    public K Third;
    public L Fourth;
    public N Fifth;

    public TupleValue(T first, U second, K third, L fourth, N fifth)
    {
        First = first;
        Second = second;
        Third = third;
        Fourth = fourth;
        Fifth = fifth;
    }

    public TupleValue(IList list, int startIndex = 0)
    {
        if (list == null)
            return;
        if (startIndex < 0)
            startIndex = 0;
        if (startIndex < list.Count)
            First = (T)list[startIndex];
        if (++startIndex < list.Count)
            Second = (U)list[startIndex];
        if (++startIndex < list.Count)
            Third = (K)list[startIndex];
        if (++startIndex < list.Count)
            Fourth = (L)list[startIndex];
        if (++startIndex < list.Count)
            Fifth = (N)list[startIndex];
    }
}

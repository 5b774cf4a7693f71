using System.Collections;

// The three- to six-value members of the Tuple family, with public mutable fields like the two-value Tuple.
// The list constructor follows the two-value rules: a null list leaves every field at its default,
// a negative start is treated as 0, items past the end leave their fields at their defaults, and a
// wrong item type throws InvalidCastException.

/// <summary>
/// Three values of types T, U and K, read and written through the public fields.
/// </summary>
public sealed class Tuple<T, U, K>
{
    public T First;
    public U Second;
    public K Third;

    public Tuple(T first, U second, K third)
    {
        First = first;
        Second = second;
        Third = third;
    }

    public Tuple(IList list, int startIndex = 0)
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
public sealed class Tuple<T, U, K, L>
{
    public T First;
    public U Second;
    public K Third;
    public L Fourth;

    public Tuple(T first, U second, K third, L fourth)
    {
        First = first;
        Second = second;
        Third = third;
        Fourth = fourth;
    }

    public Tuple(IList list, int startIndex = 0)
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
public sealed class Tuple<T, U, K, L, N>
{
    public T First;
    public U Second;
    public K Third;
    public L Fourth;
    public N Fifth;

    public Tuple(T first, U second, K third, L fourth, N fifth)
    {
        First = first;
        Second = second;
        Third = third;
        Fourth = fourth;
        Fifth = fifth;
    }

    public Tuple(IList list, int startIndex = 0)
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

/// <summary>
/// Six values of types T, U, K, L, N and M, read and written through the public fields.
/// </summary>
public sealed class Tuple<T, U, K, L, N, M>
{
    public T First;
    public U Second;
    public K Third;
    public L Fourth;
    public N Fifth;
    public M Sixth;

    public Tuple(T first, U second, K third, L fourth, N fifth, M sixth)
    {
        First = first;
        Second = second;
        Third = third;
        Fourth = fourth;
        Fifth = fifth;
        Sixth = sixth;
    }

    public Tuple(IList list, int startIndex = 0)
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
        if (++startIndex < list.Count)
            Sixth = (M)list[startIndex];
    }
}

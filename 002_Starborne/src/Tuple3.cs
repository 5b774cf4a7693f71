using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Mutable reference holder for three values of one type, the three-value member of the Tuple5 and
/// Tuple6 family; every constructor that reads a source leaves unfilled fields at default(T).
/// </summary>
public sealed class Tuple3<T>
{
    public T First;
    public T Second;
    public T Third;

    public Tuple3(T first, T second, T third)
    {
        First = first;
        Second = second;
        Third = third;
    }

    /// <summary>
    /// Reads at most three items in order; a shorter sequence leaves the rest at default(T) and
    /// a null sequence throws. Each cast throws if an item is not a T.
    /// </summary>
    public Tuple3(IEnumerable enumerable)
    {
        var index = 0;
        foreach (var item in enumerable)
        {
            if (index == 3)
                break;
            Set(index++, (T)item);
        }
    }

    public Tuple3(IEnumerable<T> enumerable)
    {
        var index = 0;
        foreach (var item in enumerable)
        {
            if (index == 3)
                break;
            Set(index++, item);
        }
    }

    /// <summary>
    /// A null list yields all defaults. A negative start is clamped to 0, and items past the end of
    /// the list leave their fields at default(T).
    /// </summary>
    public Tuple3(IList list, int startIndex = 0)
    {
        if (list == null)
            return;
        if (startIndex < 0)
            startIndex = 0;
        for (var index = 0; index < 3 && startIndex + index < list.Count; index++)
            Set(index, (T)list[startIndex + index]);
    }

    public Tuple3(IList<T> list, int startIndex = 0)
    {
        if (list == null)
            return;
        if (startIndex < 0)
            startIndex = 0;
        for (var index = 0; index < 3 && startIndex + index < list.Count; index++)
            Set(index, list[startIndex + index]);
    }

    /// <summary>
    /// Out-of-range reads, negative included, return default(T) rather than throwing.
    /// </summary>
    public T this[int index]
    {
        get
        {
            switch (index)
            {
                case 0: return First;
                case 1: return Second;
                case 2: return Third;
                default: return default(T);
            }
        }
    }

    private void Set(int index, T value)
    {
        switch (index)
        {
            case 0: First = value; break;
            case 1: Second = value; break;
            case 2: Third = value; break;
        }
    }
}

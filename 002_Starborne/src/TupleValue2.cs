using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Value-type holder for two values of one type; assignment copies every field. Constructors that
/// read a source leave unfilled fields at default(T).
/// </summary>
public struct TupleValue2<T>
{
    public T First;
    public T Second;

    public TupleValue2(T first, T second)
    {
        First = first;
        Second = second;
    }

    /// <summary>
    /// Reads at most two items in order; a shorter sequence leaves the rest at default(T) and
    /// a null sequence throws. Each cast throws if an item is not a T.
    /// </summary>
    public TupleValue2(IEnumerable enumerable)
    {
        var index = 0;
        foreach (var item in enumerable)
        {
            if (index == 2)
                break;
            Set(index++, (T)item);
        }
    }

    public TupleValue2(IEnumerable<T> enumerable)
    {
        var index = 0;
        foreach (var item in enumerable)
        {
            if (index == 2)
                break;
            Set(index++, item);
        }
    }

    /// <summary>
    /// A null list yields all defaults. A negative start is clamped to 0, and items past the end of
    /// the list leave their fields at default(T).
    /// </summary>
    public TupleValue2(IList list, int startIndex = 0)
    {
        if (list == null)
            return;
        if (startIndex < 0)
            startIndex = 0;
        for (var index = 0; index < 2 && startIndex + index < list.Count; index++)
            Set(index, (T)list[startIndex + index]);
    }

    public TupleValue2(IList<T> list, int startIndex = 0)
    {
        if (list == null)
            return;
        if (startIndex < 0)
            startIndex = 0;
        for (var index = 0; index < 2 && startIndex + index < list.Count; index++)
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
        }
    }
}

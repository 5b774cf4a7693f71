/*
 * Builds small tuples from loose values, from the front of any enumerable, or from a position in a
 * list; projects one element out of a sequence of tuples; and fills tuples with freshly
 * constructed values. The static helpers only pick a start position or count and forward it to a
 * tuple constructor, so the copying, casting and bounds handling happen in the constructors.
 * Tuple<T, U> keeps its two values in public mutable fields, leaving any position it could not
 * fill at its default value. It also lets callers pass both fields to delegates in either order,
 * or edit them through ref parameters.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Factory and extension methods for the tuple types. The mixed-type overloads return
/// Tuple&lt;...&gt; with one type parameter per element. The single-type overloads return Tuple2 to
/// Tuple6, where every element shares T.
/// </summary>
public static class Tuple
{
    #region Custom Tuple Constructor

    /// <summary>
    /// From infers the type arguments from the values, so callers avoid spelling them out, as in
    /// Tuple.From(1, "a") giving Tuple&lt;int, string&gt;.
    /// </summary>
    public static Tuple<T, U> From<T, U>(T first, U second)
    { return new Tuple<T, U>(first, second); }
    public static Tuple<T, U, K> From<T, U, K>(T first, U second, K third)
    { return new Tuple<T, U, K>(first, second, third); }
    public static Tuple<T, U, K, L> From<T, U, K, L>(T first, U second, K third, L fourth)
    { return new Tuple<T, U, K, L>(first, second, third, fourth); }
    public static Tuple<T, U, K, L, N> From<T, U, K, L, N>(T first, U second, K third, L fourth, N fifth)
    { return new Tuple<T, U, K, L, N>(first, second, third, fourth, fifth); }
    public static Tuple<T, U, K, L, N, M> From<T, U, K, L, N, M>(T first, U second, K third, L fourth, N fifth, M sixth)
    { return new Tuple<T, U, K, L, N, M>(first, second, third, fourth, fifth, sixth); }

    /// <summary>
    /// Single-type overloads are chosen when all the arguments convert to one T, giving the
    /// homogeneous Tuple2 to Tuple6 instead of the mixed Tuple&lt;...&gt; types.
    /// </summary>
    public static Tuple2<T> From<T>(T first, T second)
    { return new Tuple2<T>(first, second); }
    public static Tuple3<T> From<T>(T first, T second, T third)
    { return new Tuple3<T>(first, second, third); }
    public static Tuple4<T> From<T>(T first, T second, T third, T fourth)
    { return new Tuple4<T>(first, second, third, fourth); }
    public static Tuple5<T> From<T>(T first, T second, T third, T fourth, T fifth)
    { return new Tuple5<T>(first, second, third, fourth, fifth); }
    public static Tuple6<T> From<T>(T first, T second, T third, T fourth, T fifth, T sixth)
    { return new Tuple6<T>(first, second, third, fourth, fifth, sixth); }

    /// <summary>
    /// Enumerable overloads hand the whole sequence to the constructor, which reads from its start;
    /// the IList overloads below pass an explicit start index of 0 instead.
    /// </summary>
    public static Tuple2<T> GetFirst2<T>(this IEnumerable enumerable)
    { return new Tuple2<T>(enumerable); }
    public static Tuple2<T> GetFirst2<T>(this IEnumerable<T> enumerable)
    { return new Tuple2<T>(enumerable); }
    public static Tuple2<T> GetFirst2<T>(this IList list)
    { return new Tuple2<T>(list, 0); }
    public static Tuple2<T> GetFirst2<T>(this IList<T> list)
    { return new Tuple2<T>(list, 0); }
    /// <summary>
    /// The start index is Count minus the tuple size, so a five-item list gives index 3 and the
    /// last two items. With fewer items than the size the index goes negative, and the constructor
    /// receives it as is.
    /// </summary>
    public static Tuple2<T> GetLast2<T>(this IList list)
    { return new Tuple2<T>(list, list.Count - 2); }
    public static Tuple2<T> GetLast2<T>(this IList<T> list)
    { return new Tuple2<T>(list, list.Count - 2); }
    /// <summary>
    /// Get2At forwards the index untouched; any range handling is left to the constructor.
    /// </summary>
    public static Tuple2<T> Get2At<T>(this IList list, int index)
    { return new Tuple2<T>(list, index); }
    public static Tuple2<T> Get2At<T>(this IList<T> list, int index)
    { return new Tuple2<T>(list, index); }

    /// <summary>
    /// Reads two differently typed items from the front of a non-generic list, casting each one to
    /// its slot type in Tuple&lt;T, U&gt;(IList, int).
    /// </summary>
    public static Tuple<T, U> GetFirst<T, U>(this IList list)
    { return new Tuple<T, U>(list, 0); }
    /// <summary>
    /// Passes Count - 2 to Tuple&lt;T, U&gt;, which clamps a negative start to 0. A one-item list
    /// therefore gives First = list[0] with Second left at default, and an empty list leaves both
    /// at default.
    /// </summary>
    public static Tuple<T, U> GetLast<T, U>(this IList list)
    { return new Tuple<T, U>(list, list.Count - 2); }
    /// <summary>
    /// The index goes straight to the constructor. A negative index reads from 0, and an index at
    /// or past Count leaves both fields default.
    /// </summary>
    public static Tuple<T, U> GetTuple<T, U>(this IList list, int index)
    { return new Tuple<T, U>(list, index); }

    /// <summary>
    /// Same pattern as the two-element group, with the tail starting at Count - 3.
    /// </summary>
    public static Tuple3<T> GetFirst3<T>(this IEnumerable enumerable)
    { return new Tuple3<T>(enumerable); }
    public static Tuple3<T> GetFirst3<T>(this IEnumerable<T> enumerable)
    { return new Tuple3<T>(enumerable); }
    public static Tuple3<T> GetFirst3<T>(this IList list)
    { return new Tuple3<T>(list, 0); }
    public static Tuple3<T> GetFirst3<T>(this IList<T> list)
    { return new Tuple3<T>(list, 0); }
    public static Tuple3<T> GetLast3<T>(this IList list)
    { return new Tuple3<T>(list, list.Count - 3); }
    public static Tuple3<T> GetLast3<T>(this IList<T> list)
    { return new Tuple3<T>(list, list.Count - 3); }
    public static Tuple3<T> Get3At<T>(this IList list, int index)
    { return new Tuple3<T>(list, index); }
    public static Tuple3<T> Get3At<T>(this IList<T> list, int index)
    { return new Tuple3<T>(list, index); }

    /// <summary>
    /// The three- to six-element mixed-type groups repeat the GetFirst, GetLast and GetTuple
    /// pattern, offsetting GetLast by the element count.
    /// </summary>
    public static Tuple<T, U, K> GetFirst<T, U, K>(this IList list)
    { return new Tuple<T, U, K>(list, 0); }
    public static Tuple<T, U, K> GetLast<T, U, K>(this IList list)
    { return new Tuple<T, U, K>(list, list.Count - 3); }
    public static Tuple<T, U, K> GetTuple<T, U, K>(this IList list, int index)
    { return new Tuple<T, U, K>(list, index); }

    public static Tuple4<T> GetFirst4<T>(this IEnumerable enumerable)
    { return new Tuple4<T>(enumerable); }
    public static Tuple4<T> GetFirst4<T>(this IEnumerable<T> enumerable)
    { return new Tuple4<T>(enumerable); }
    public static Tuple4<T> GetFirst4<T>(this IList list)
    { return new Tuple4<T>(list, 0); }
    public static Tuple4<T> GetFirst4<T>(this IList<T> list)
    { return new Tuple4<T>(list, 0); }
    public static Tuple4<T> GetLast4<T>(this IList list)
    { return new Tuple4<T>(list, list.Count - 4); }
    public static Tuple4<T> GetLast4<T>(this IList<T> list)
    { return new Tuple4<T>(list, list.Count - 4); }
    public static Tuple4<T> Get4At<T>(this IList list, int index)
    { return new Tuple4<T>(list, index); }
    public static Tuple4<T> Get4At<T>(this IList<T> list, int index)
    { return new Tuple4<T>(list, index); }

    public static Tuple<T, U, K, L> GetFirst<T, U, K, L>(this IList list)
    { return new Tuple<T, U, K, L>(list, 0); }
    public static Tuple<T, U, K, L> GetLast<T, U, K, L>(this IList list)
    { return new Tuple<T, U, K, L>(list, list.Count - 4); }
    public static Tuple<T, U, K, L> GetTuple<T, U, K, L>(this IList list, int index)
    { return new Tuple<T, U, K, L>(list, index); }

    public static Tuple5<T> GetFirst5<T>(this IEnumerable enumerable)
    { return new Tuple5<T>(enumerable); }
    public static Tuple5<T> GetFirst5<T>(this IEnumerable<T> enumerable)
    { return new Tuple5<T>(enumerable); }
    public static Tuple5<T> GetFirst5<T>(this IList list)
    { return new Tuple5<T>(list, 0); }
    public static Tuple5<T> GetFirst5<T>(this IList<T> list)
    { return new Tuple5<T>(list, 0); }
    public static Tuple5<T> GetLast5<T>(this IList list)
    { return new Tuple5<T>(list, list.Count - 5); }
    public static Tuple5<T> GetLast5<T>(this IList<T> list)
    { return new Tuple5<T>(list, list.Count - 5); }
    public static Tuple5<T> Get5At<T>(this IList list, int index)
    { return new Tuple5<T>(list, index); }
    public static Tuple5<T> Get5At<T>(this IList<T> list, int index)
    { return new Tuple5<T>(list, index); }

    public static Tuple<T, U, K, L, N> GetFirst<T, U, K, L, N>(this IList list)
    { return new Tuple<T, U, K, L, N>(list, 0); }
    public static Tuple<T, U, K, L, N> GetLast<T, U, K, L, N>(this IList list)
    { return new Tuple<T, U, K, L, N>(list, list.Count - 5); }
    public static Tuple<T, U, K, L, N> GetTuple<T, U, K, L, N>(this IList list, int index)
    { return new Tuple<T, U, K, L, N>(list, index); }

    public static Tuple6<T> GetFirst6<T>(this IEnumerable enumerable)
    { return new Tuple6<T>(enumerable); }
    public static Tuple6<T> GetFirst6<T>(this IEnumerable<T> enumerable)
    { return new Tuple6<T>(enumerable); }
    public static Tuple6<T> GetFirst6<T>(this IList list)
    { return new Tuple6<T>(list, 0); }
    public static Tuple6<T> GetFirst6<T>(this IList<T> list)
    { return new Tuple6<T>(list, 0); }
    public static Tuple6<T> GetLast6<T>(this IList list)
    { return new Tuple6<T>(list, list.Count - 6); }
    public static Tuple6<T> GetLast6<T>(this IList<T> list)
    { return new Tuple6<T>(list, list.Count - 6); }
    public static Tuple6<T> Get6At<T>(this IList list, int index)
    { return new Tuple6<T>(list, index); }
    public static Tuple6<T> Get6At<T>(this IList<T> list, int index)
    { return new Tuple6<T>(list, index); }

    public static Tuple<T, U, K, L, N, M> GetFirst<T, U, K, L, N, M>(this IList list)
    { return new Tuple<T, U, K, L, N, M>(list, 0); }
    public static Tuple<T, U, K, L, N, M> GetLast<T, U, K, L, N, M>(this IList list)
    { return new Tuple<T, U, K, L, N, M>(list, list.Count - 6); }
    public static Tuple<T, U, K, L, N, M> GetTuple<T, U, K, L, N, M>(this IList list, int index)
    { return new Tuple<T, U, K, L, N, M>(list, index); }
    #endregion

    #region Select

    /// <summary>
    /// Select projections are deferred LINQ queries. The field is read from each tuple when the
    /// result is enumerated, not when the method is called, so edits made to tuples in between show
    /// up in the output.
    /// </summary>
    public static IEnumerable<T> SelectFirst<T, U>(this IEnumerable<Tuple<T, U>> arr)
    { return arr.Select(t => t.First); }
    public static IEnumerable<T> SelectFirst<T, U, K>(this IEnumerable<Tuple<T, U, K>> arr)
    { return arr.Select(t => t.First); }
    public static IEnumerable<T> SelectFirst<T, U, K, L>(this IEnumerable<Tuple<T, U, K, L>> arr)
    { return arr.Select(t => t.First); }
    public static IEnumerable<T> SelectFirst<T, U, K, L, N>(this IEnumerable<Tuple<T, U, K, L, N>> arr)
    { return arr.Select(t => t.First); }
    public static IEnumerable<T> SelectFirst<T, U, K, L, N, M>(this IEnumerable<Tuple<T, U, K, L, N, M>> arr)
    { return arr.Select(t => t.First); }

    public static IEnumerable<U> SelectSecond<T, U>(this IEnumerable<Tuple<T, U>> arr)
    { return arr.Select(t => t.Second); }
    public static IEnumerable<U> SelectSecond<T, U, K>(this IEnumerable<Tuple<T, U, K>> arr)
    { return arr.Select(t => t.Second); }
    public static IEnumerable<U> SelectSecond<T, U, K, L>(this IEnumerable<Tuple<T, U, K, L>> arr)
    { return arr.Select(t => t.Second); }
    public static IEnumerable<U> SelectSecond<T, U, K, L, N>(this IEnumerable<Tuple<T, U, K, L, N>> arr)
    { return arr.Select(t => t.Second); }
    public static IEnumerable<U> SelectSecond<T, U, K, L, N, M>(this IEnumerable<Tuple<T, U, K, L, N, M>> arr)
    { return arr.Select(t => t.Second); }

    public static IEnumerable<K> SelectThird<T, U, K>(this IEnumerable<Tuple<T, U, K>> arr)
    { return arr.Select(t => t.Third); }
    public static IEnumerable<K> SelectThird<T, U, K, L>(this IEnumerable<Tuple<T, U, K, L>> arr)
    { return arr.Select(t => t.Third); }
    public static IEnumerable<K> SelectThird<T, U, K, L, N>(this IEnumerable<Tuple<T, U, K, L, N>> arr)
    { return arr.Select(t => t.Third); }
    public static IEnumerable<K> SelectThird<T, U, K, L, N, M>(this IEnumerable<Tuple<T, U, K, L, N, M>> arr)
    { return arr.Select(t => t.Third); }

    public static IEnumerable<L> SelectFourth<T, U, K, L>(this IEnumerable<Tuple<T, U, K, L>> arr)
    { return arr.Select(t => t.Fourth); }
    public static IEnumerable<L> SelectFourth<T, U, K, L, N>(this IEnumerable<Tuple<T, U, K, L, N>> arr)
    { return arr.Select(t => t.Fourth); }
    public static IEnumerable<L> SelectFourth<T, U, K, L, N, M>(this IEnumerable<Tuple<T, U, K, L, N, M>> arr)
    { return arr.Select(t => t.Fourth); }

    public static IEnumerable<N> SelectFifth<T, U, K, L, N>(this IEnumerable<Tuple<T, U, K, L, N>> arr)
    { return arr.Select(t => t.Fifth); }
    public static IEnumerable<N> SelectFifth<T, U, K, L, N, M>(this IEnumerable<Tuple<T, U, K, L, N, M>> arr)
    { return arr.Select(t => t.Fifth); }

    public static IEnumerable<M> SelectSixth<T, U, K, L, N, M>(this IEnumerable<Tuple<T, U, K, L, N, M>> arr)
    { return arr.Select(t => t.Sixth); }

    /// <summary>
    /// Each element is read through the homogeneous tuple's indexer, and index is captured by the
    /// lambda. An index the indexer rejects fails only when enumeration reaches the first tuple.
    /// </summary>
    public static IEnumerable<T> SelectElement<T>(this IEnumerable<Tuple2<T>> arr, int index)
    { return arr.Select(t => t[index]); }
    public static IEnumerable<T> SelectElement<T>(this IEnumerable<Tuple3<T>> arr, int index)
    { return arr.Select(t => t[index]); }
    public static IEnumerable<T> SelectElement<T>(this IEnumerable<Tuple4<T>> arr, int index)
    { return arr.Select(t => t[index]); }
    public static IEnumerable<T> SelectElement<T>(this IEnumerable<Tuple5<T>> arr, int index)
    { return arr.Select(t => t[index]); }
    public static IEnumerable<T> SelectElement<T>(this IEnumerable<Tuple6<T>> arr, int index)
    { return arr.Select(t => t[index]); }

    #endregion

    #region Instantiate

    /// <summary>
    /// Each slot gets its own new T() call, so for reference types the elements are separate
    /// instances rather than one shared object.
    /// </summary>
    public static Tuple2<T> Instantiate2<T>() where T : new()
    { return new Tuple2<T>(new T(), new T()); }
    public static Tuple3<T> Instantiate3<T>() where T : new()
    { return new Tuple3<T>(new T(), new T(), new T()); }
    public static Tuple4<T> Instantiate4<T>() where T : new()
    { return new Tuple4<T>(new T(), new T(), new T(), new T()); }
    public static Tuple5<T> Instantiate5<T>() where T : new()
    { return new Tuple5<T>(new T(), new T(), new T(), new T(), new T()); }
    public static Tuple6<T> Instantiate6<T>() where T : new()
    { return new Tuple6<T>(new T(), new T(), new T(), new T(), new T(), new T()); }

    /// <summary>
    /// Every type argument needs a public parameterless constructor; each call constructs each slot
    /// anew.
    /// </summary>
    public static Tuple<T, U> Instantiate<T, U>()
        where T : new()
        where U : new()
    { return new Tuple<T, U>(new T(), new U()); }
    public static Tuple<T, U, K> Instantiate<T, U, K>()
        where T : new()
        where U : new()
        where K : new()
    { return new Tuple<T, U, K>(new T(), new U(), new K()); }
    public static Tuple<T, U, K, L> Instantiate<T, U, K, L>()
        where T : new()
        where U : new()
        where K : new()
        where L : new()
    { return new Tuple<T, U, K, L>(new T(), new U(), new K(), new L()); }
    public static Tuple<T, U, K, L, N> Instantiate<T, U, K, L, N>()
        where T : new()
        where U : new()
        where K : new()
        where L : new()
        where N : new()
    { return new Tuple<T, U, K, L, N>(new T(), new U(), new K(), new L(), new N()); }
    public static Tuple<T, U, K, L, N, M> Instantiate<T, U, K, L, N, M>()
        where T : new()
        where U : new()
        where K : new()
        where L : new()
        where N : new()
        where M : new()
    { return new Tuple<T, U, K, L, N, M>(new T(), new U(), new K(), new L(), new N(), new M()); }

    #endregion
}
/// <summary>
/// A mutable two-value holder. It enumerates as non-generic IEnumerable, yielding First then Second
/// as objects, so value types are boxed.
/// </summary>
public sealed class Tuple<T, U>   : System.Collections.IEnumerable
{
    /// <summary>
    /// Ref-parameter delegates let the callee change both values. Apply is the only member in view
    /// that takes them, and it writes the changes back into the fields.
    /// </summary>
    public delegate void TupleAction(ref T first, ref U second);
    public delegate void TupleAction<TParam>(ref T first, ref U second, TParam param);
    
    public delegate TResult  TupleFunc<TResult>(ref T first, ref U second);
    public delegate TResult  TupleFunc<TParam, TResult>(ref T first, ref U second, TParam param);

    /// <summary>
    /// Public fields with no validation; any code holding the tuple can reassign them at any time.
    /// </summary>
    public T First;
    public U Second;


    public Tuple(T first, U second)
    {
        First = first;
        Second = second;
    }
    /// <summary>
    /// Explicitly sets the defaults: null for reference types and zero for numeric ones.
    /// </summary>
    public Tuple()
    {
        First = default(T);
        Second = default(U);
    }
    /// <summary>
    /// A null sequence returns early, leaving both fields at default. Items are cast with (T) and
    /// (U), so a boxed value of the wrong type throws InvalidCastException.
    /// </summary>
    public Tuple(IEnumerable enumerable)
    {
        if (enumerable == null)
        {
            return;
        }

        IEnumerator enumerator = enumerable.GetEnumerator();

        // Only the first two items are read. A one-item sequence fills First and leaves Second
        // default; anything after the second item is never pulled from the enumerator.
        if (enumerator.MoveNext())
        {
            First = (T)enumerator.Current;
            if(enumerator.MoveNext())
            {
                Second = (U)enumerator.Current;
            }
        }
    }
    /// <summary>
    /// Reads list[startIndex] into First and the next item into Second. For a list [a, b, c] with
    /// startIndex 2, First becomes c and Second stays default.
    /// </summary>
    public Tuple(IList list, int startIndex = 0)
    {
        if (list == null)
        {
            return;
        }
        // Negative starts are clamped rather than rejected, which is what makes the GetLast
        // helpers tolerate lists shorter than the tuple.
        if (startIndex < 0)
        {
            startIndex = 0;
        }

        // A start at or beyond Count fills nothing, so both fields keep their defaults instead of
        // an out-of-range exception being raised.
        if (startIndex < list.Count)
        {
            First = (T)list[startIndex];
            // The pre-increment moves to the second position and tests it in one step; the
            // incremented value is the index then read into Second.
            if (++startIndex < list.Count)
            {
                Second = (U)list[startIndex];
            }
        }
    }

    /// <summary>
    /// Copies both fields into out variables, letting callers unpack the tuple into two locals in
    /// one statement.
    /// </summary>
    public void Get(out T first, out U second)
    {
        first = First;
        second = Second;
    }

    /// <summary>
    /// Implicit conversions read the fields directly, so converting a null tuple throws
    /// NullReferenceException.
    /// </summary>
    public static implicit operator T(Tuple<T, U> tuple)
    { return tuple.First; }
    public static implicit operator U(Tuple<T, U> tuple)
    { return tuple.Second; }

    /// <summary>
    /// Iterator method: each GetEnumerator call starts a fresh pass that reads the fields as they
    /// are at that moment.
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator()
    {
        yield return First;
        yield return Second;
    }

    /// <summary>
    /// Passes both values by copy, so assigning to the delegate's parameters leaves the fields
    /// unchanged; use Apply for edits.
    /// </summary>
    public void Call(Action<T, U> action)
    { action(First, Second); }
    public TResult Call<TResult>(Func<T, U, TResult> func)
    { return func(First, Second); }

    /// <summary>
    /// Swapped-order overloads pass Second before First, so a delegate whose parameters are
    /// declared (U, T) fits without a wrapper lambda.
    /// </summary>
    public void Call(Action<U, T> action)
    { action(Second, First); }
    public TResult Call<TResult>(Func<U, T, TResult> func)
    { return func(Second, First); }

    /// <summary>
    /// The extra argument goes after the two values, matching delegates whose context parameter
    /// comes last.
    /// </summary>
    public void Call<TParam>(Action<T, U, TParam> action, TParam param)
    { action(First, Second, param); }
    public TResult Call<TParam, TResult>(Func<T, U, TParam, TResult> func, TParam param)
    { return func(First, Second, param); }

    public void Call<TParam>(Action<U, T, TParam> action, TParam param)
    { action(Second, First, param); }
    public TResult Call<TParam, TResult>(Func<U, T, TParam, TResult> func, TParam param)
    { return func(Second, First, param); }


    /// <summary>
    /// Overloads taking param first put it ahead of the values, matching delegates whose context
    /// parameter comes first.
    /// </summary>
    public void Call<TParam>(TParam param, Action<TParam, T, U> action)
    { action(param, First, Second); }
    public TResult Call<TParam, TResult>(TParam param, Func<TParam, T, U, TResult> func)
    { return func(param, First, Second); }

    public void Call<TParam>(TParam param, Action<TParam, U, T> action)
    { action(param, Second, First); }
    public TResult Call<TParam, TResult>(TParam param, Func<TParam, U, T, TResult> func)
    { return func(param, Second, First); }

    /// <summary>
    /// The fields are copied into locals, passed by ref, then stored back.
    /// </summary>
    public void Apply(TupleAction action)
    {
        // Working on locals means the write-back below is skipped if the action throws, so the
        // fields keep their old values. While the action runs, reading tuple.First or tuple.Second
        // still shows the old values.
        T first = First;
        U second = Second;

        action(ref first, ref second);

        // Stores back whatever the delegate left in the locals, including values it did not
        // change.
        First = first;
        Second = second;
    }
    /// <summary>
    /// Same copy, call and write-back sequence as above, also returning the delegate's result.
    /// </summary>
    public TResult Apply<TResult>(TupleFunc<TResult> action)
    {
        T first = First;
        U second = Second;

        TResult result = action(ref first, ref second);

        First = first;
        Second = second;

        return result;
    }

    /// <summary>
    /// Like Apply(TupleAction) but forwards one extra argument unchanged after the two ref values.
    /// </summary>
    public void Apply<TParam>(TupleAction<TParam> action, TParam param)
    {
        T first = First;
        U second = Second;

        action(ref first, ref second, param);

        First = first;
        Second = second;
    }
    public TResult Apply<TParam, TResult>(TupleFunc<TParam, TResult> action, TParam param)
    {
        T first = First;
        U second = Second;

        TResult result = action(ref first, ref second, param);

        First = first;
        Second = second;

        return result;
    }

    #region String

    /// <summary>
    /// Formats as angle-bracketed, comma-separated values: First = 3 and Second = "a" give
    /// "&lt;3,a&gt;", and a null field prints as nothing between the delimiters.
    /// </summary>
    public override string ToString()
    { return string.Format("<{0},{1}>", First, Second); }

    #endregion
}

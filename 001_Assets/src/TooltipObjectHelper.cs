/*
 * Packages a tooltip-writing function together with the arguments it needs, so the text can be
 * produced later into a caller-supplied StringBuilder. Each GetTooltipObject overload stores its
 * function and one to five arguments in a private holder class and returns it as an
 * ITooltipObject. Nothing is written at creation; text appears only when BuildTooltip is called,
 * and each call appends again, so calling it twice on one builder duplicates the text. Arguments
 * are stored once, so reassigning a caller's variable afterwards does not change what is stored.
 */
using System;
using System.Text;

public static class TooltipObjectHelper
{
    // Simple Tooltip Example
    public static ITooltipObject GetTooltipObject(this string tt)
    {
        return new TooltipObject<string>((str, builder) => builder.Append(str), tt);
    }

    /// <summary>
    /// Every delegate shape takes its arguments first and the target builder last, and the function
    /// is expected to append into that builder.
    /// </summary>
    public delegate void TooltipFunction<T1>(T1 p1, StringBuilder builder);
    public static ITooltipObject GetTooltipObject<T>(TooltipFunction<T> tooltipFunction, T param)
    {
        return new BoxedTooltipObject<T>(tooltipFunction, param);
    }

    public delegate void TooltipFunction<T1, T2>(T1 p1, T2 p2, StringBuilder builder);
    public static ITooltipObject GetTooltipObject<T1, T2>(TooltipFunction<T1, T2> tooltipFunction, T1 p1, T2 p2)
    {
        return new BoxedTooltipObject<T1, T2>(tooltipFunction, p1, p2);
    }


    public delegate void TooltipFunction<T1, T2, T3>(T1 p1, T2 p2, T3 p3, StringBuilder builder);
    public static ITooltipObject GetTooltipObject<T1, T2, T3>(TooltipFunction<T1, T2, T3> tooltipFunction, T1 p1, T2 p2, T3 p3)
    {
        return new BoxedTooltipObject<T1, T2, T3>(tooltipFunction, p1, p2, p3);
    }


    public delegate void TooltipFunction<T1, T2, T3, T4>(T1 p1, T2 p2, T3 p3, T4 p4, StringBuilder builder);
    public static ITooltipObject GetTooltipObject<T1, T2, T3, T4>(TooltipFunction<T1, T2, T3, T4> tooltipFunction, T1 p1, T2 p2, T3 p3, T4 p4)
    {
        return new BoxedTooltipObject<T1, T2, T3, T4>(tooltipFunction, p1, p2, p3, p4);
    }


    public delegate void TooltipFunction<T1, T2, T3, T4, T5>(T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, StringBuilder builder);
    public static ITooltipObject GetTooltipObject<T1, T2, T3, T4, T5>(TooltipFunction<T1, T2, T3, T4, T5> tooltipFunction, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5)
    {
        return new BoxedTooltipObject<T1, T2, T3, T4, T5>(tooltipFunction, p1, p2, p3, p4, p5);
    }

    private static Action<String, StringBuilder> ann;

    /// <summary>
    /// This holder stores an Action rather than a TooltipFunction, and the string extension is its
    /// only user here.
    /// </summary>
    private class TooltipObject<T> : ITooltipObject
    {
        public T ParamInstance;
        public Action<T, StringBuilder> TTFunc;

        public TooltipObject(Action<T, StringBuilder> ttFunc, T paramInstance)
        {
            TTFunc = ttFunc;
            ParamInstance = paramInstance;
        }

        public void BuildTooltip(StringBuilder container)
        {
            // A null function is skipped, leaving the builder unchanged.
            TTFunc?.Invoke(ParamInstance, container);
        }
    }

    private class BoxedTooltipObject<T> : ITooltipObject
    {
        public TooltipFunction<T> ttFunc;

        public T param;

        public BoxedTooltipObject(TooltipFunction<T> func, T p)
        {
            ttFunc = func;
            param = p;
        }

        public void BuildTooltip(StringBuilder container)
        {
            // This uses the same null guard as the string holder, so a null function leaves the
            // builder untouched.
            ttFunc?.Invoke(param, container);
        }
    }

    private class BoxedTooltipObject<T1, T2> : ITooltipObject
    {
        public TooltipFunction<T1, T2> ttFunc;

        public T1 param1;
        public T2 param2;

        public BoxedTooltipObject(TooltipFunction<T1, T2> func, T1 p1, T2 p2)
        {
            ttFunc = func;
            param1 = p1;
            param2 = p2;
        }

        public void BuildTooltip(StringBuilder container)
        {
            // The function is invoked without a null check, so a holder created with a null
            // function throws NullReferenceException here, when the tooltip is built rather than
            // when it was created. The same holds for the three-, four- and five-argument holders.
            ttFunc(param1, param2, container);
        }
    }

    private class BoxedTooltipObject<T1, T2, T3> : ITooltipObject
    {
        public TooltipFunction<T1, T2, T3> ttFunc;

        public T1 param1;
        public T2 param2;
        public T3 param3;

        public BoxedTooltipObject(TooltipFunction<T1, T2, T3> func, T1 p1, T2 p2, T3 p3)
        {
            ttFunc = func;
            param1 = p1;
            param2 = p2;
            param3 = p3;
        }

        public void BuildTooltip(StringBuilder container)
        {
            ttFunc(param1, param2, param3, container);
        }
    }

    private class BoxedTooltipObject<T1, T2, T3, T4> : ITooltipObject
    {
        public TooltipFunction<T1, T2, T3, T4> ttFunc;

        public T1 param1;
        public T2 param2;
        public T3 param3;
        public T4 param4;

        public BoxedTooltipObject(TooltipFunction<T1, T2, T3, T4> func, T1 p1, T2 p2, T3 p3, T4 p4)
        {
            ttFunc = func;
            param1 = p1;
            param2 = p2;
            param3 = p3;
            param4 = p4;
        }

        public void BuildTooltip(StringBuilder container)
        {
            ttFunc(param1, param2, param3, param4, container);
        }
    }

    private class BoxedTooltipObject<T1, T2, T3, T4, T5> : ITooltipObject
    {
        public TooltipFunction<T1, T2, T3, T4, T5> ttFunc;

        public T1 param1;
        public T2 param2;
        public T3 param3;
        public T4 param4;
        public T5 param5;

        public BoxedTooltipObject(TooltipFunction<T1, T2, T3, T4, T5> func, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5)
        {
            ttFunc = func;
            param1 = p1;
            param2 = p2;
            param3 = p3;
            param4 = p4;
            param5 = p5;
        }

        public void BuildTooltip(StringBuilder container)
        {
            // Arguments are passed in stored order, p1 through p5, followed by the builder.
            ttFunc(param1, param2, param3, param4, param5, container);
        }
    }
}

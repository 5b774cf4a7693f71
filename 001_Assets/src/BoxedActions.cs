///////////////////
/// ActionBoxer   
/// Used to pass an action as a paramter of another action.  
public class BoxedAction<T> : IBoxedAction {

    /// <summary>
    /// Action and argument are stored at construction, so a later Execute calls the action with the
    /// value passed then: a BoxedAction&lt;int&gt; built from f and 5 calls f(5).
    /// </summary>
    readonly System.Action<T> _action;
    readonly T _param;

    public BoxedAction(System.Action<T> a, T p) {
        _action = a;
        _param = p;
    }

    /// <summary>
    /// A null action makes Execute do nothing rather than throw.
    /// </summary>
    public void Execute() { if (_action != null) _action(_param); }
}

public class BoxedAction<T1, T2> : IBoxedAction {

    readonly System.Action<T1, T2> _action;
    readonly T1 _param1;
    readonly T2 _param2;

    public BoxedAction(System.Action<T1, T2> a, T1 p1, T2 p2) {
        _action = a;
        _param1 = p1;
        _param2 = p2;
    }

    public void Execute() { if (_action != null) _action(_param1, _param2); }
}

public class BoxedAction<T1, T2, T3> : IBoxedAction {

    readonly System.Action<T1, T2, T3> _action;
    readonly T1 _param1;
    readonly T2 _param2;
    readonly T3 _param3;

    public BoxedAction(System.Action<T1, T2, T3> a, T1 p1, T2 p2, T3 p3) {
        _action = a;
        _param1 = p1;
        _param2 = p2;
        _param3 = p3;
    }

    public void Execute() { if (_action != null) _action(_param1, _param2, _param3); }
}

/// <summary>
/// Factory methods let the compiler infer the type arguments and return each boxed action as
/// IBoxedAction, so callers such as the dialogs can hold and run actions of any arity the same way.
/// </summary>
public static class ActionBoxer {

    public static IBoxedAction Box(System.Action a) { return new BoxedAction(a); }

    public static IBoxedAction Box<T>(System.Action<T> a, T param) { return new BoxedAction<T>(a, param); }

    public static IBoxedAction Box<T1, T2>(System.Action<T1, T2> a, T1 param1, T2 param2) { return new BoxedAction<T1, T2>(a, param1, param2); }

    public static IBoxedAction Box<T1, T2, T3>(System.Action<T1, T2, T3> a, T1 param1, T2 param2, T3 param3) { return new BoxedAction<T1, T2, T3>(a, param1, param2, param3); }
}

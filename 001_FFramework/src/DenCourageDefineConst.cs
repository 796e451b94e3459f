/// <summary>
/// Declares general-purpose delegate types so callbacks can be passed without defining a new
/// delegate each time. CallBack has forms for zero to four arguments and returns nothing, while the
/// CallbackBool, CallbackInt and CallbackObj groups take zero to three arguments.
/// </summary>
public delegate void CallBack();
public delegate void CallBack<T>(T arg0);
public delegate void CallBack<T, T1>(T arg0, T1 arg1);
public delegate void CallBack<T, T1, T2>(T arg0, T1 arg1, T2 args2);
public delegate void CallBack<T, T1, T2, T3>(T arg0, T1 arg1, T2 args2, T3 args3);

public delegate bool CallbackBool();
public delegate bool CallbackBool<T>(T arg0);
public delegate bool CallbackBool<T, T1>(T arg0, T1 arg1);
public delegate bool CallbackBool<T, T1, T2>(T arg0, T1 arg1, T2 arg2);

public delegate int CallbackInt();
public delegate int CallbackInt<T>(T arg0);
public delegate int CallbackInt<T, T1>(T arg0, T1 arg1);
public delegate bool CallbackInt<T, T1, T2>(T arg0, T1 arg1, T2 arg2);

public delegate object CallbackObj();
public delegate object CallbackObj<T>(T arg0);
public delegate object CallbackObj<T, T1>(T arg0, T1 arg1);
public delegate bool CallbackObj<T, T1, T2>(T arg0, T1 arg1, T2 arg2);

global using Action = System.Action;
using System;

public delegate void Action<in T1, in T2>(T1 arg1, T2 arg2);

public delegate TResult Func<out TResult>();
public delegate TResult Func<in T, out TResult>(T arg);

public delegate void GameEventHandler(GameEvent gameEvent);
[Serializable]
public delegate void MouseEventHandler<TEventArgs>(MouseResponder sender, TEventArgs e) where TEventArgs : EventArgs;

public delegate void MovieEventHandler<TEventArgs>(Movie sender, TEventArgs e) where TEventArgs : EventArgs;

/*
 * Makes Action mean System.Action in every file and declares handler delegates for game events,
 * mouse responders and movies.
 */
global using Action = System.Action;
using System;

public delegate void GameEventHandler(GameEvent gameEvent);
[Serializable]
public delegate void MouseEventHandler<TEventArgs>(MouseResponder sender, TEventArgs e) where TEventArgs : EventArgs;

public delegate void MovieEventHandler<TEventArgs>(Movie sender, TEventArgs e) where TEventArgs : EventArgs;

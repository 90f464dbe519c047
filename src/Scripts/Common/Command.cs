/// <summary>
/// Handles a text command given its parameters, returning a string reply.
/// </summary>
public delegate string CommandHandler(string[] commandparams);

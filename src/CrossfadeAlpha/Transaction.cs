/// <summary>
/// Base for deferred work items; subclasses define what Execute does.
/// </summary>
internal abstract class Transaction
{
	public abstract void Execute();
}

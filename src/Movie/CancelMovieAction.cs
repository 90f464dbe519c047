/// <summary>
/// Movie cancel mode: none, on tap, or on double tap.
/// </summary>
public enum CancelMovieAction
{
	NoneCancel,
	CancelOnTap,
	CancelOnDoubleTap
};

/// <summary>
/// UI draw priorities for MgrUI: a larger priority is drawn later, over the smaller ones.
/// </summary>
public static class UILayer
{
	/// <summary>Over everything: the screen fade.</summary>
	public const int TopMost = int.MaxValue;
}

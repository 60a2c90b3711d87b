/// <summary>
/// Cell action values; Idle is 0 and so the enum's default.
/// </summary>
public enum CellAction
{
    Idle,
	Clear,
	Color,
	Cross,
	Paint,
	Mark,
}

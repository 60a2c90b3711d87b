/// <summary>
/// Tool modes; Draw is 0 and so the enum's default.
/// </summary>
public enum Mode
{
	Draw,
	Fill,
	Move,
    Erase,
    PickColor,
}

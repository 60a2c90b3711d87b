/// <summary>
/// Cursor kinds; Normal is 0 and so the enum's default.
/// </summary>
public enum CursorType
{
    Normal,
    Pencil,
    Eraser,
    Move,
    Fill,
    PickColor,
}

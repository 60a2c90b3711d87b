/// <summary>
/// Bit flags for cell state; powers of two let states combine, e.g. Colored|Marked is 18.
/// </summary>
[System.FlagsAttribute]
public enum CellState
{
    Cleared = 1,
    Colored = 2,
	Crossed = 4,
	Painted = 8,
    Marked = 16,
}

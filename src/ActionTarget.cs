/// <summary>
/// Bit flags for what an action applies to; 3 means both Picture and Puzzle.
/// </summary>
[System.FlagsAttribute]
public enum ActionTarget
{
	Picture = 1,
	Puzzle = 2,
}

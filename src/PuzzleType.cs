/// <summary>
/// Single-member enum, so every default or zero value is Classic.
/// </summary>
public enum PuzzleType
{
	Classic,
}

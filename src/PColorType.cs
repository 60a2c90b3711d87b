/// <summary>
/// Two-member enum: Main is 0, the default, and Highlight is 1.
/// </summary>
public enum PColorType
{
	Main,
	Highlight,
}

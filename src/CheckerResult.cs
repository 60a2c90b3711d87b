/// <summary>
/// Holds three check flags and a text message as one result.
/// </summary>
public class CheckerResult
{
    public bool tooManyCombinations;
    public bool logicallyResolvable;
    public bool uniqueSolution;
    public string text;
}

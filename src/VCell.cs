/// <summary>
/// Plain cell record: coordinates and a state that defaults to Cleared.
/// </summary>
public class VCell
{
    public CellState state;

    public int x;
    public int y;

    public VCell(int x, int y, CellState state = CellState.Cleared)
    {
        this.x = x;
        this.y = y;
        this.state = state;
    }
}

/*
 * Turns a grid of cells into per-row and per-column bitmasks, and lists every way a row's clue
 * blocks can be laid out, with each layout also stored as a bitmask. In every mask, bit x (or y)
 * stands for the cell at that index, so a row or column holds at most 64 cells. The Get methods
 * build masks from the cell lists by state, and SetRows and SetCols flip single bits in such
 * masks. CreateCombinations and its Ex variants compute each row's slack and pass it to a
 * recursive placer. SortCombinations narrows the resulting layouts to those that overlap a given
 * mask.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridHelper
{
    /// <summary>
    /// Sets bit x when the cell at (x, y) shares any flag with state, so passing several CellState
    /// flags matches any of them. Each lookup scans the whole list with Find, so one row costs
    /// width times the cell count.
    /// </summary>
    public static long GetRow(List<VCell> grid, int width, int height, CellState state, int y)
    {
        long bits = 0;

        for (int x=0; x<width; x++)
        {
            VCell cell = grid.Find(c => c.x == x && c.y == y);
            if ((cell.state & state) != 0)
            {
                bits |= (1L << x);

            }
        }

        return bits;
    }

    /// <summary>
    /// GetRow turned on its side: bit y is set for the matching cell at (x, y), for each y below
    /// height.
    /// </summary>
    public static long GetCol(List<VCell> cells, int width, int height, CellState state, int x)
    {
        long bits = 0;

        for (int y = 0; y < height; y++)
        {
            VCell cell = cells.Find(c => c.x == x && c.y == y);
            if ((cell.state & state) != 0)
            {
                bits |= (1L << y);

            }
        }

        return bits;
    }

    /// <summary>
    /// GameCell overload of the VCell version above, with the same bit layout.
    /// </summary>
    public static long GetRow(List<GameCell> cells, int width, int height, CellState state, int y)
    {
        long bits = 0;

        for (int x = 0; x < width; x++)
        {
            GameCell cell = cells.Find(c => c.x == x && c.y == y);
            if ((cell.state & state) != 0)
            {
                bits |= (1L<<x);

            }
        }

        return bits;
    }

    public static long GetCol(List<GameCell> cells, int width, int height, CellState state, int x)
    {
        long bits = 0;

        for (int y = 0; y < height; y++)
        {
            GameCell cell = cells.Find(c => c.x == x && c.y == y);
            if ((cell.state & state) != 0)
            {
                bits |= (1L << y);

            }
        }

        return bits;
    }

    /// <summary>
    /// Builds the whole row mask list in one pass, indexed by y; entry y equals what GetRow returns
    /// for that y.
    /// </summary>
    public static List<long> GetRows(List<GameCell> cells, int width, int height, CellState state)
    {
        List<long> rows = new List<long>();
        
        for (int y = 0; y < height; y++)
        {
            // The zero entry must exist before the inner loop, which ORs bits into rows[y] in
            // place.
            rows.Add(0);
            for (int x = 0; x < width; x++)
            {
                GameCell cell = cells.Find(c => c.x == x && c.y == y);
                if ((cell.state & state) != 0)
                {
                    rows[y] |= (1L << x);
                }
            }
        }

        return rows;
    }

    /// <summary>
    /// Column counterpart of GetRows: entry x holds bit y for each matching cell in that column.
    /// </summary>
    public static List<long> GetCols(List<GameCell> cells, int width, int height, CellState state)
    {
        List<long> cols = new List<long>();

        for (int x = 0; x < width; x++)
        {
            cols.Add(0);
            for (int y = 0; y < height; y++)
            {
                GameCell cell = cells.Find(c => c.x == x && c.y == y);
                if ((cell.state & state) != 0)
                {
                    cols[x] |= (1L << y);
                }
            }
        }

        return cols;
    }

    /// <summary>
    /// Turns bit x of row y on or off and leaves the other bits as they were; y must already be a
    /// valid index into rows.
    /// </summary>
    public static void SetRows(int x, int y, bool value, ref List<long> rows, int width)
    {
        if (value)
        {
            rows[y] |= (1L << x);
        }
        else
        {
            rows[y] &= ~(1L << x);
        }
    }

    /// <summary>
    /// Column twin of SetRows: changes bit y of column x.
    /// </summary>
    public static void SetCols(int x, int y, bool value, ref List<long> cols, int height)
    {
        if (value)
        {
            cols[x] |= (1L << y);
        }
        else
        {
            cols[x] &= ~(1L << y);
        }
    }

    /// <summary>
    /// For each row's clue list, returns every bitmask that places its blocks in order with at
    /// least one empty cell between neighbours. A row whose clues can't fit gets an empty list and
    /// an error log rather than an exception.
    /// </summary>
    public static List<List<long>> CreateCombinations(List<List<int>> rowsNumbers, int rowSize)
    {
        int rowsCount = rowsNumbers.Count;

        List<List<long>> combs = new List<List<long>>(rowsCount);
        for (int i = 0; i < rowsCount; i++)
        {
            List<long> comb = new List<long>();
            // spaces is the slack: the cells left over once every block and the single gaps
            // between blocks are counted. For rowSize 5 and clues [1, 2] it is 5 - 1 - 3 = 1. An
            // empty clue list gives rowSize + 1, which goes straight to the base case and yields
            // the single all-empty mask 0.
            int spaces = rowSize - (rowsNumbers[i].Count - 1);
            for (int j = 0; j < rowsNumbers[i].Count; j++)
            {
                spaces -= rowsNumbers[i][j];
            }

            CalcCombinations(i, 0, spaces, 0, 0, comb, rowsNumbers);

            if (comb.Count == 0)
            {
                Debug.LogError("Pas de combinaisons pour la rangée " + i);
            }

            combs.Add(comb);
        }

        return combs;
    }

    /// <summary>
    /// Counts the layouts CalcCombinations would produce, using the same recursion but without
    /// building them; nb goes up once per complete placement.
    /// </summary>
    public static void CalcNbCombinations(int y, int cur, int spaces, List<List<int>> rowsNumbers, ref int nb)
    {
        if (cur == rowsNumbers[y].Count)
        {
            nb++;
        }
        else
        {
            for (; spaces >= 0; spaces--)
            {
                CalcNbCombinations(y, cur + 1, spaces, rowsNumbers, ref nb);
            }
        }
    }

    /// <summary>
    /// Places block cur at shift, then recurses on the next block, starting one cell past the end
    /// of this one. Each step right in the loop uses up one unit of slack, so later blocks can only
    /// move by what is left and the last block never passes the row end. Tracing rowSize 5, clues
    /// [1, 2] and spaces 1 gives 0b01101, 0b11001 and 0b11010, which is C(slack + blocks, blocks) =
    /// 3 layouts.
    /// </summary>
    public static void CalcCombinations(int y, int cur, int spaces, long combination, int shift, List<long> combinations, List<List<int>> rowsNumbers)
    {
        if (cur == rowsNumbers[y].Count)
        {
            combinations.Add(combination);
        }
        else
        {
            for (; spaces >= 0; spaces--)
            {
                // shift + block length + 1 leaves the required empty cell after this block.
                CalcCombinations(y, cur + 1, spaces, combination | (NumberToBits(rowsNumbers[y][cur]) << shift), shift + rowsNumbers[y][cur] + 1, combinations, rowsNumbers);
                shift++;
            }
        }
    }
    
    /// <summary>
    /// One placed block: value is its length and position is the bit index of its first cell.
    /// </summary>
    public class CombNumber
    {
        public int value;
        public int position;

        public CombNumber(int value, int position)
        {
            this.value = value;
            this.position = position;
        }
    }

    /// <summary>
    /// A layout mask together with the blocks that produced it, in left-to-right order.
    /// </summary>
    public class Combination
    {
        public long bits;
        public List<CombNumber> numbers;

        public Combination()
        {
            this.bits = 0;
            this.numbers = new List<CombNumber>();
        }

        /// <summary>
        /// Copies each CombNumber, so later changes to positions in the source list don't alter
        /// this combination.
        /// </summary>
        public Combination(long bits, List<CombNumber> numbers)
        {
            this.bits = bits;
            this.numbers = new List<CombNumber>();
            for (int i = 0; i < numbers.Count; i++)
            {
                this.numbers.Add(new CombNumber(numbers[i].value, numbers[i].position));
            }
        }
    };

    /// <summary>
    /// Returns the number of layouts for each row, using the same slack formula as
    /// CreateCombinations but without allocating masks.
    /// </summary>
    public static int[] GetNbCombinationsEx(List<List<int>> rowsNumbers, int rowSize)
    {
        int rowsCount = rowsNumbers.Count;
        int[] combs = new int[rowsCount];

        for (int i = 0; i < rowsCount; i++)
        {
            int spaces = rowSize - (rowsNumbers[i].Count - 1);
            for (int j = 0; j < rowsNumbers[i].Count; j++)
            {
                spaces -= rowsNumbers[i][j];
            }

            int nb = 0;
            CalcNbCombinations(i, 0, spaces, rowsNumbers, ref nb);
            combs[i] = nb;
        }

        return combs;
    }

    /// <summary>
    /// Like CreateCombinations, but each layout also records where every block starts.
    /// </summary>
    public static List<List<Combination>> CreateCombinationsEx(List<List<int>> rowsNumbers, int rowSize)
    {
        int rowsCount = rowsNumbers.Count;

        List<List<Combination>> combs = new List<List<Combination>>(rowsCount);
        for (int i = 0; i < rowsCount; i++)
        {
            List<Combination> comb = new List<Combination>();
            int spaces = rowSize - (rowsNumbers[i].Count - 1);
            for (int j = 0; j < rowsNumbers[i].Count; j++)
            {
                spaces -= rowsNumbers[i][j];
            }

            CalcCombinationsEx(i, 0, spaces, new Combination(), 0, comb, rowsNumbers);

            if (comb.Count == 0)
            {
                Debug.LogError("Pas de combinaisons pour la rangée " + i);
            }

            combs.Add(comb);
        }

        return combs;
    }

    /// <summary>
    /// The entry for block cur is appended once, and its position is rewritten on each pass of the
    /// loop. The Combination copy made just afterwards freezes that position, so every stored
    /// layout keeps its own block list. Without the copy, all layouts would share one list holding
    /// the last positions tried.
    /// </summary>
    static void CalcCombinationsEx(int y, int cur, int spaces, Combination combination, int shift, List<Combination> combinations, List<List<int>> rowsNumbers)
    {
        if (cur == rowsNumbers[y].Count)
        {
            combinations.Add(combination);
        }
        else
        {
            combination.numbers.Add(new CombNumber(rowsNumbers[y][cur], 0));

            for (; spaces >= 0; spaces--)
            {
                combination.numbers[combination.numbers.Count - 1].position = shift;

                Combination comb = new Combination(combination.bits | (NumberToBits(rowsNumbers[y][cur]) << shift), combination.numbers);
                CalcCombinationsEx(y, cur + 1, spaces, comb, shift + rowsNumbers[y][cur] + 1, combinations, rowsNumbers);
                shift++;
            }
        }
    }

    /// <summary>
    /// Same as CreateCombinationsEx, but reads clue lengths from Number components. Each Value read
    /// parses the label text, so every label must hold an integer.
    /// </summary>
    public static List<List<Combination>> CreateCombinationsEx2(List<List<Number>> rowsNumbers, int rowSize)
    {
        int rowsCount = rowsNumbers.Count;

        List<List<Combination>> combs = new List<List<Combination>>(rowsCount);
        for (int i = 0; i < rowsCount; i++)
        {
            List<Combination> comb = new List<Combination>();
            int spaces = rowSize - (rowsNumbers[i].Count - 1);
            for (int j = 0; j < rowsNumbers[i].Count; j++)
            {
                spaces -= rowsNumbers[i][j].Value;
            }

            CalcCombinationsEx2(i, 0, spaces, new Combination(), 0, comb, rowsNumbers);

            if (comb.Count == 0)
            {
                Debug.LogError("Pas de combinaisons pour la rangée " + i);
            }

            combs.Add(comb);
        }

        return combs;
    }

    /// <summary>
    /// Mirror of CalcCombinationsEx that reads block lengths from Number values.
    /// </summary>
    static void CalcCombinationsEx2(int y, int cur, int spaces, Combination combination, int shift, List<Combination> combinations, List<List<Number>> rowsNumbers)
    {
        if (cur == rowsNumbers[y].Count)
        {
            combinations.Add(combination);
        }
        else
        {
            combination.numbers.Add(new CombNumber(rowsNumbers[y][cur].Value, 0));

            for (; spaces >= 0; spaces--)
            {
                combination.numbers[combination.numbers.Count - 1].position = shift;

                Combination comb = new Combination(combination.bits | (NumberToBits(rowsNumbers[y][cur].Value) << shift), combination.numbers);
                CalcCombinationsEx2(y, cur + 1, spaces, comb, shift + rowsNumbers[y][cur].Value + 1, combinations, rowsNumbers);
                shift++;
            }
        }
    }

    /// <summary>
    /// Keeps, in their original order, the combinations that share at least one set bit with bits.
    /// With invertBits, it keeps those with at least one set bit where bits is clear. It filters
    /// and never reorders: for bits 0b00100, layout 0b01101 is kept and 0b11010 is dropped.
    /// </summary>
    public static List<Combination> SortCombinations(long bits, List<Combination> combinations, bool invertBits = false)
    {
        if (invertBits)
        {
            return (combinations.FindAll(c => ((~bits & c.bits) != 0)));
        }

        return (combinations.FindAll(c => ((bits & c.bits) != 0)));
    }

    /// <summary>
    /// Returns a mask whose number lowest bits are set, e.g. 3 gives 0b111. number must be 0 to 63,
    /// because a shift of 64 wraps to 0 and the result becomes 0.
    /// </summary>
    public static long NumberToBits(int number)
    {
        return ((1L << number) - 1);
    }

    /// <summary>
    /// Convert.ToString prints the highest bit first, so cell 0 appears at the right end here, the
    /// reverse of PrintRows.
    /// </summary>
    public static void PrintBits(long bits, int size, string prefix = "bits = ")
    {
        Debug.Log(prefix + System.Convert.ToString(bits, 2).PadLeft(size, '0'));
    }

    /// <summary>
    /// Draws one text line per row with cell 0 on the left, x for a set bit and _ for a clear one.
    /// </summary>
    public static void PrintRows(List<long> row, int rowSize)
    {
        string s = "Rows : \n";
        for (int i = 0; i < row.Count; i++)
        {
            for (int j = 0; j < rowSize; j++)
            {
                s += ((row[i] & (1L << j)) == 0 ? "_" : "x");
            }

            s += "\n";
        }
        Debug.Log(s);
    }

    /// <summary>
    /// Walks the bit index in the outer loop and the column in the inner one, so the output matches
    /// the grid's layout, with each column mask shown vertically.
    /// </summary>
    public static void PrintCols(List<long> col, int colSize)
    {
        string s = "Cols : \n";
        for (int i = 0; i < colSize; i++)
        {
            for (int j = 0; j < col.Count; j++)
            {
                s += ((col[j] & (1L << i)) == 0 ? "_" : "x");
            }

            s += "\n";
        }
        Debug.Log(s);
    }
}

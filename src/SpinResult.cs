using System.Collections.Generic;

/// <summary>
/// The marks one spin brought and what they pay: each played line pays bet × the pay table for its run of equal
/// marks from the first reel, wilds standing in for marks. Scatter and bonus marks end a run.
/// </summary>
public class SpinResult
{
    public class WonLineInfo
    {
        public int line_id;
        public int count;
        public MarkInfo mark;
        public float win;
    }

    readonly SlotModel model;
    readonly MarkInfo[,] grid;
    readonly float bet;
    readonly int lines;
    List<WonLineInfo> won_lines = new List<WonLineInfo>();

    public SpinResult(SlotModel model, MarkInfo[,] grid, float bet, int lines)
    {
        this.model = model;
        this.grid = grid;
        this.bet = bet;
        this.lines = lines;
    }

    public float CalculateWonResult()
    {
        won_lines = new List<WonLineInfo>();
        float sum = 0f;
        for (int id = 1; id <= lines; id++)
        {
            int[] rows = model.lines_info[id].rows;
            MarkInfo paying = null;
            int count = 0;
            for (int reel = 0; reel < rows.Length; reel++)
            {
                MarkInfo mark = grid[reel, rows[reel]];
                if (mark.markType == EExtraMarkType.scatter || mark.markType == EExtraMarkType.bonus)
                    break;
                if (mark.markType == EExtraMarkType.mark)
                {
                    if (paying != null && paying.markType == EExtraMarkType.mark && paying != mark)
                        break;
                    paying = mark;
                }
                else if (paying == null)
                    paying = mark;
                count++;
            }
            if (count < 3)
                continue;

            var won = new WonLineInfo { line_id = id, count = count, mark = paying, win = bet * paying.pays[count - 3] };
            won_lines.Add(won);
            sum += won.win;
        }
        return sum;
    }

    public List<WonLineInfo> GetWonLines()
    {
        return won_lines;
    }

    /// <summary>How many marks of each type are in view.</summary>
    public Dictionary<EExtraMarkType, int> CheckExtraMark()
    {
        var counts = new Dictionary<EExtraMarkType, int>();
        foreach (MarkInfo mark in grid)
            counts[mark.markType] = (counts.ContainsKey(mark.markType) ? counts[mark.markType] : 0) + 1;
        return counts;
    }

    public List<UIBarabanSprite> GetMarksByType(EExtraMarkType type, UISlotController controller)
    {
        return controller.GetSpritesByType(type);
    }
}

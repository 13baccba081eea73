using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The slot's rules: the marks of each atlas, the pay lines, the chance of each mark on the reels, and one spin's
/// result, which the reels show as they stop one after another.
/// </summary>
public class SlotModel
{
    const int rows = 3;
    const float first_stop = 1f;
    const float stop_step = 0.3f;
    const float extra_chance = 0.04f;
    const float extra_chance_bought = 0.2f;

    /// <summary>Win ÷ total bet at or above which a spin shows the mega win, the big win or the feedback label.</summary>
    public float megawin = 10f;
    public float bigwin = 5f;
    public float feedback = 2f;

    /// <summary>Pay lines by id: each gives the row it takes on every reel; index 0 is unused.</summary>
    public LineInfo[] lines_info;

    static readonly int[][] line_rows =
    {
        new[] {1, 1, 1, 1, 1}, new[] {0, 0, 0, 0, 0}, new[] {2, 2, 2, 2, 2}, new[] {0, 1, 2, 1, 0},
        new[] {2, 1, 0, 1, 2}, new[] {0, 0, 1, 2, 2}, new[] {2, 2, 1, 0, 0}, new[] {1, 0, 0, 0, 1},
        new[] {1, 2, 2, 2, 1}, new[] {1, 0, 1, 0, 1}, new[] {1, 2, 1, 2, 1}, new[] {0, 1, 0, 1, 0},
        new[] {2, 1, 2, 1, 2}, new[] {1, 1, 0, 1, 1}, new[] {1, 1, 2, 1, 1}, new[] {0, 1, 1, 1, 0},
        new[] {2, 1, 1, 1, 2}, new[] {0, 2, 0, 2, 0}, new[] {2, 0, 2, 0, 2}, new[] {0, 2, 2, 2, 0}
    };

    readonly List<MarkInfo> marks = new List<MarkInfo>();
    readonly Dictionary<EExtraMarkType, bool> extra = new Dictionary<EExtraMarkType, bool>();
    SpinResult spin_result;

    /// <summary>Makes a mark of every sprite of the controller's atlases, then calls back.</summary>
    public void InitAtlases(Action callback)
    {
        UISlotController controller = UISlotController.instance;
        add_marks(controller.marksAtlas, EExtraMarkType.mark);
        add_marks(controller.wildAtlas, EExtraMarkType.wild);
        add_marks(controller.scatAtlas, EExtraMarkType.scatter);
        add_marks(controller.bonusAtlas, EExtraMarkType.bonus);

        lines_info = new LineInfo[line_rows.Length + 1];
        for (int id = 1; id <= line_rows.Length; id++)
            lines_info[id] = new LineInfo { id = id, rows = line_rows[id - 1] };

        callback();
    }

    void add_marks(UIAtlas atlas, EExtraMarkType type)
    {
        int plain = 0;
        foreach (string sprite in atlas.spriteNames)
        {
            // A plain mark pays more the later it stands in its atlas; a run of wilds alone pays as the best mark.
            float value = type == EExtraMarkType.wild ? marks.FindAll(m => m.markType == EExtraMarkType.mark).Count + 1 : ++plain + 1;
            marks.Add(new MarkInfo { markType = type, spriteName = sprite, atlas = atlas, pays = new[] { value, 4 * value, 10 * value } });
        }
    }

    public void GenerateBarabans(UISlotController controller)
    {
        foreach (UIBaraban baraban in controller.barabans)
            baraban.Generate(this, rows);
    }

    /// <summary>While a count is above 0, marks of that type come up far more often.</summary>
    public void checkExtra(EExtraMarkType type, int count)
    {
        extra[type] = count > 0;
    }

    internal MarkInfo RandomMark()
    {
        float roll = UnityEngine.Random.Range(0f, 1f);
        foreach (EExtraMarkType type in new[] { EExtraMarkType.wild, EExtraMarkType.scatter, EExtraMarkType.bonus })
        {
            float chance = extra.ContainsKey(type) && extra[type] ? extra_chance_bought : extra_chance;
            List<MarkInfo> of_type = marks.FindAll(m => m.markType == type);
            if (roll < chance && of_type.Count > 0)
                return of_type[UnityEngine.Random.Range(0, of_type.Count)];
            roll -= chance;
        }
        List<MarkInfo> plain = marks.FindAll(m => m.markType == EExtraMarkType.mark);
        return plain[UnityEngine.Random.Range(0, plain.Count)];
    }

    /// <summary>Draws the result and starts the reels; each stops after the one before it.</summary>
    public void Spin(float bet, int lines, UIBaraban[] barabans, float speed)
    {
        var grid = new MarkInfo[barabans.Length, rows];
        for (int i = 0; i < barabans.Length; i++)
        {
            var column = new List<MarkInfo>();
            for (int row = 0; row < rows; row++)
                column.Add(grid[i, row] = RandomMark());
            barabans[i].Spin(column, (first_stop + stop_step * i) / speed, i > 0 ? barabans[i - 1] : null);
        }
        spin_result = new SpinResult(this, grid, bet, lines);
    }

    /// <summary>Stops the spinning reels now, in order.</summary>
    public void Stop(UIBaraban[] barabans)
    {
        foreach (UIBaraban baraban in barabans)
            baraban.StopNow();
    }

    public SpinResult GetSpinResult()
    {
        return spin_result;
    }
}

/*
 * Counts down bomb timers stored on gems each turn, and ends the game with a timer-bomb loss when
 * one reaches zero. A Timer of 0 means no bomb.
 */
using SelriRex;
using System;
using UnityEngine;

namespace Assets.Scripts.Match3
{
public class BoardTimerBomb
{
    public BoardTimerBomb() {}

    /// <summary>
    /// The win and recipe-done phases skip counting. IsTimeBombRunned is set before counting and is
    /// not cleared here, so later calls do nothing until something resets it. Returns false when no
    /// gem had a nonzero timer.
    /// </summary>
    public static bool RunTimeBombs(GameController gc)
    {
        if (gc.InWinPhase || gc.InRecipeDone || gc.IsTimeBombRunned)
            return false;

        gc.IsTimeBombRunned = true;
        bool boom;
        var res = BoardTimerBomb.RunTimeBombs(gc.CurrentBoard, gc.CurTiles, gc.GenerateVisual, out boom);
        if (res == false)
            return false;

        if (boom)
        {
            gc.Ltype = LoosesTypes.TimerBomb;
            gc.CurGameState = GameState.Loose;
        }

        return true;
    }


    /// <summary>
    /// Any nonzero timer is decremented. A timer that goes from 1 to 0 sets boom and is stored as
    /// -1.
    /// </summary>
    private static bool RunTimeBombs(Gem[,] gemBoard, Tile[,] tilesBoard, bool genVisual, out bool boom)
    {
        bool res = false;
        boom = false;

        foreach (var g in gemBoard)
        {
            if (g.Timer == 0)
                continue;

            g.Timer--;
            if (g.Timer == 0)
            {
                boom = true;
                g.Timer = -1;
            }

            res = true;
            if (genVisual) BoardVisualController.Instance.LiveTurnsGem(g);
        }
        return res;
    }

    public static void RechargeBombTimers(GameController gc)
    {
        RechargeBombTimers(gc.CurrentBoard, gc.GenerateVisual, gc.CurLevelSettings.TimerBombMin, gc.CurLevelSettings.TimerBombMax);
    }

    /// <summary>
    /// Counting timers and those at -1 are raised to max if lower. With max 5, timers of 2 and -1
    /// become 5, while 7 stays 7.
    /// </summary>
    private static void RechargeBombTimers(Gem[,] board, bool genVisual, int min, int max)
    {
        foreach (var g in board)
        {
            if (g.Timer > 0 || g.Timer == -1)
            {
                if (g.Timer < max)
                {
                    g.Timer = max;
                }

                if (genVisual) BoardVisualController.Instance.LiveTurnsGem(g);
            }
        }
    }

    /// <summary>
    /// A chance of 0 or less never sets a timer.
    /// </summary>
    public static void SetRandomTimerBomb(Gem gem, int chance, int min, int max)
    {
        if (chance > 0 && EcRandom.Range(0, 100) < chance)
        {
            gem.Timer = EcRandom.Range(min, max + 1);
        }
    }
}
}

/*
 * Skill effects that flag gems by setting AutoDestruct and DestroyBySkill. The line and color
 * skills call GetNeighbors from index 0 with depth 99 and the center included, skipping
 * Nothing-type and indestructible gems. The list-based and single-cell skills flag the given cells
 * directly, without any filtering.
 */
using SelriRex;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Match3
{
public static class BoardSkills
{
    #region Skills

    public static void SSvin(Gem[,] bg, Tile[,] tls, CoordinatsPair coords)
    {
        var res = BoardSearch.GetNeighbors(bg, coords.X, 0, StructureSearch.Row, false, 99, false, GemColor.NoColor, null, false, false);
        foreach (var g in res)
        {
            g.AutoDestruct = true;
            g.DestroyBySkill = true;
        }
    }

    public static void SKozel(Gem[,] bg, Tile[,] tls, CoordinatsPair coords)
    {
        var res = BoardSearch.GetNeighbors(bg, 0, coords.Y, StructureSearch.Col, false, 99, false, GemColor.NoColor, null, false, false);
        foreach (var g in res)
        {
            g.AutoDestruct = true;
            g.DestroyBySkill = true;
        }
    }

    /// <summary>
    /// If the gem at coords has NoColor, the color filter is off and every colored gem is flagged.
    /// </summary>
    public static void SWand(Gem[,] bg, Tile[,] tls, CoordinatsPair coords)
    {
        var res = BoardSearch.GetNeighbors(bg, 0, 0, StructureSearch.Squad,
            false, 99, true, bg[coords.X, coords.Y].GColor, null, false, false);
        foreach (var g in res)
        {
            g.AutoDestruct = true;
            g.MarkAsPlayerMove = true;
            g.DestroyBySkill = true;
        }
    }

    public static void SKistochka(Gem[,] bg, Tile[,] tls, List<int[]> coords)
    {
        foreach (var item in coords)
        {
            bg[item[0], item[1]].AutoDestruct = true;
            bg[item[0], item[1]].DestroyBySkill = true;
        }
    }

    public static void SZayac(Gem[,] bg, Tile[,] tls, CoordinatsPair coords)
    {
        bg[coords.X, coords.Y].AutoDestruct = true;
        bg[coords.X, coords.Y].DestroyBySkill = true;
    }

    #endregion
}
}

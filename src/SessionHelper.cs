/*
 * Builds TurnData snapshots either from live board state or from LevelSettings. Board, tiles and
 * recipe are copied through helpers, so later changes to the source don't reach the snapshot. It
 * also wraps LevelSettings in a new session.
 */
using Assets.Scripts.Match3;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Match3.SerializeJSON;

public  static class SessionHelper{

    public static TurnData GenerateDataFromTurn(int turn, Gem[,] board, Tile[,] tiles, List<RecipeItem> recipe, int score, MatchPoint move)
    {
        var td = new TurnData();
        td.Turn = turn;

        // Dimension 0 gives X and dimension 1 gives Y. Only the board sets the size, so tiles are
        // expected to match it.
        td.SizeX = board.GetLength(0);
        td.SizeY = board.GetLength(1);
        td.Board = BoardConvertCopyCreate.CopyBoardAsList(board);
        td.Tiles = BoardConvertCopyCreate.CopyTilesAsList(tiles);
        td.CurRecipe = RecipeHelper.CopyRecipe(recipe);
        td.Score = score;
        // A null move leaves Move unset.
        if (move!=null)
            td.Move = move;
        
        return td;
    }

    public static TurnData GetTurnDataLS(LevelSettings ls)
    {
        // Starts at turn 0 with score 0; SecondRecipe and Move are left unset.
        return new TurnData
        {
            Turn = 0,
            SizeX = ls.BoardGems.GetLength(0),
            SizeY = ls.BoardGems.GetLength(1),
            Board = BoardConvertCopyCreate.CopyBoardAsList(ls.BoardGems),
            Tiles = BoardConvertCopyCreate.CopyTilesAsList(ls.Tiles),
            CurRecipe = RecipeHelper.CopyRecipe(ls.Recipe),
            Score = 0
        };
    }

    public static SessionStackTrace CreateSessionFromLevelSettings(LevelSettings levelSettings)
    {
       
        // The parameterless constructor gives a clock-based seed, so each session made here gets
        // its own seed table.
        var sst = new SessionStackTrace
        {
            LvlSettings = levelSettings
        };
     
        return sst;
    }

}

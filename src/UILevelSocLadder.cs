/*
 * Builds a score ladder for one level from stored friend entries plus the player's own best score,
 * sorts it highest first and shows it on the UserLadder rows. Friend slots are read by slot index
 * and level number. Reading stops at the first slot without a score, and slots missing a status or
 * an id are skipped. Without FbController, SetView gets an empty list.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class UILevelSocLadder : MonoBehaviour {
    public GameObject GridOfUserLadder;
    UserLadder[] _usersLadder;

    void Awake()
    {
        
    }

    public void SetNewView(int slevel)
    {
        List<ViewLadder> viewLadders = new List<ViewLadder>();
        if (FbController.Instance == null)
        {
            SetView(viewLadders);
            return;
        }

        // At most three friend slots are read.
        for (int i = 0; i < 3; i++)
        {
            ObscuredInt score = Eprefs.GetInt(string.Format(SK.FriendScoreKey, i, slevel), -1);

            // A score of -1, the default when the key is missing, ends the scan, so later slots
            // are never read.
            if ((int) score == -1)
                break;
            ObscuredInt friendstatus = Eprefs.GetInt(string.Format(SK.FriendSocId, i, slevel), -1);
            ObscuredString id = Eprefs.GetString(string.Format(SK.FriendUserSocId, i, slevel), "-1");

            if ((int) friendstatus == -1 || id == "-1")
                continue;

            switch ((int)friendstatus)
            {
                // Status 2 adds no entry, and neither does any status other than 3.
                case 2:
                    break;
                case 3:
                    // The lookup returns the name at index 0 and an avatar key at index 1, which
                    // is passed to the picture cache; a null result adds no entry.
                    var a = FbController.Instance.NameAndPhotoByID(id);
                    if (a != null)
                    {
                        viewLadders.Add(new ViewLadder
                        {
                            Score = score,
                            Name = a[0],
                            AvatarTex = SelriRex.PicCacheDownloader.Instance.GetAvatarImage(a[1])
                        });
                    }
                    break;
            }

        }

        // The player's own entry is always added once FbController exists, even with no friends.
        viewLadders.Add(new ViewLadder
        {
            Score = Eprefs.GetInt("LevelHightScore_" + slevel),
            AvatarTex = FbController.Instance.GetUserAvatar(),
            Name = FbController.Instance.GetShotUserName()
        });

        // List.Sort is not stable, so entries with equal scores can come out in any order.
        viewLadders.Sort(SortByScore);

        SetView(viewLadders); 
    }


    /// <summary>
    /// Each row up to the list length gets its entry and its 0-based rank; rows beyond the list are
    /// hidden.
    /// </summary>
    void SetView(List<ViewLadder> usersInLadder)
    {
        for (int i = 0; i < _usersLadder.Length; i++)
        {
            var scr = _usersLadder[i];
            
            if(i < usersInLadder.Count)
            {
                NGUITools.SetActive(scr.gameObject, true);
                scr.SetView(usersInLadder[i].Name, usersInLadder[i].Score, i, usersInLadder[i].AvatarTex);
            }
            else
            {
                NGUITools.SetActive(scr.gameObject, false);
            }
        }
    }

    private class ViewLadder
    {
        public int Score;
        public string Name;
        public Texture2D AvatarTex;

        public override string ToString()
        {
            return string.Format("{0} {1}", Name, Score);
        }
    }

    /// <summary>
    /// Comparing b to a sorts in descending order, so 500 comes before 300.
    /// </summary>
    private static int SortByScore(ViewLadder a, ViewLadder b)
    {
        return b.Score.CompareTo(a.Score);
    }
}

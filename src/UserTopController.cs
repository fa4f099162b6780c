/*
 * One leaderboard row. SetUser shows a server entry with a prefixed id, its score and a random
 * sticker avatar. SetSpecialUser restyles the row as the local player, using the stored name and
 * chosen sticker.
 */
using UnityEngine;using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserTopController : MonoBehaviour
{
    public UISprite Avatar;
    public UISprite AvatarBack;
    public StickerIconController AvatarNew;
    public UILabel Name;
    public UILabel Score;

    public UserForTop Info;
    public Color ColorAvatarBack;
    public Color ColorText;

    public void SetUser(UserForTop info)
    {
        Info = info;
        Name.text = "Прилипала " + Info.user_id;
        Score.text =  Info.score;
        AvatarBack.color = Color.white;
        // The avatar is drawn at random from values 0 to 19 on each call, not from the user's
        // data.
        var aa = Random.Range(0, 20);
        Avatar.spriteName = ((StickerType) aa).ToString();
        AvatarNew.SetSticker((StickerType)aa);


    }
    public void SetSpecialUser(bool rewrite,int score)
    {
        AvatarBack.color = ColorAvatarBack;
        AvatarNew.SetSticker((StickerType)ObscuredPrefs.GetInt(SK.CurrentChoosedStickerinProfile));

        Name.text = Eprefs.GetString(SK.UserNameForTop,string.Empty);
        // An empty stored name is replaced with a fixed default, which is then read back into the
        // label.
        if(Name.text == string.Empty)
            Eprefs.SetString(SK.UserNameForTop, "Компот");
        Name.text = Eprefs.GetString(SK.UserNameForTop, string.Empty);
        Name.color = ColorText;
        // rewrite puts the local summed score in the row; otherwise the server score from Info
        // stays, recoloured.
        if (rewrite)
        {
            Score.text = score.ToString();
            Score.color = ColorText;
        }
        else
        {
            Score.text = Info.score;
            Score.color = ColorText;
        }
    }
}

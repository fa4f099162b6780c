/*
 * Fills one leaderboard row with the avatar, or the default texture when none is given, plus the
 * name, score and a 1-based position. pos is 0-based and also indexes GradientFrom and GradientTo
 * for the background colors, so both lists need an entry for every shown position.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserLadder : MonoBehaviour
{
    public UITexture TextureAvatar;
    public Texture DefaultAvatar;
    public UILabel ScoreLabel;
    public UILabel PositionLabel;
    public UILabel NameLabel;
    public UISprite PositionBgSprite;
    public List<Color32> GradientFrom;
    public List<Color32> GradientTo;

    public void SetView(string uname, int score, int pos, Texture2D tex)
    {
        if (tex != null)
        {
            TextureAvatar.mainTexture = tex;
        }
        else
        {
            TextureAvatar.mainTexture = DefaultAvatar;
        }
        
        NameLabel.text = uname;
        ScoreLabel.text = score.ToString();
        PositionLabel.text = (pos + 1).ToString();
        
        
        PositionBgSprite.gradientTop = GradientFrom[pos];
        PositionBgSprite.gradientBottom = GradientTo[pos];
    }
}

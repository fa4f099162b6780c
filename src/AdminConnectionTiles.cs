/*
 * Fills an admin panel describing one tile connection. SetViewValid shows the valid panel, hides
 * the invalid one, and reads the gem and tile at tc.Coords to set one gem sprite, two tile-layer
 * sprites, the X and Y labels and the connection-type label. SetViewInvelid only swaps which panel
 * is shown.
 */
using Assets.Scripts.Match3;
using UnityEngine;

public class AdminConnectionTiles : MonoBehaviour
{

    public UISprite GemView;
    public UISprite TileLayer1;
    public UISprite TileLayer2;
    public UILabel CoordXLabel;
    public UILabel CoordYLabel;
    public UILabel ConnectionTypeLabel;

    public GameObject ValidConnect;
    public GameObject NotValidConnect;

    public void SetViewValid(Gem[,] gemBoard, Tile[,] tileBoard, TileConnect tc)
    {
        NGUITools.SetActive(NotValidConnect, false);
        NGUITools.SetActive(ValidConnect, true);

        // All three lookups use tc.Coords as the index into both boards, so the coordinates must
        // be in range for each array.
        GemView.spriteName = gemBoard[tc.Coords.X, tc.Coords.Y].GetViewName(false);
        TileLayer1.spriteName = tileBoard[tc.Coords.X, tc.Coords.Y].GetViewName();
        TileLayer2.spriteName = tileBoard[tc.Coords.X, tc.Coords.Y].GetViewNameLayer2();

        CoordXLabel.text = string.Format("{0}", tc.Coords.X);
        CoordYLabel.text = string.Format("{0}", tc.Coords.Y);

        ConnectionTypeLabel.text = string.Format("{0}", tc.ConnectionType);
    }

    public void SetViewInvelid()
    {
        NGUITools.SetActive(NotValidConnect, true);
        NGUITools.SetActive(ValidConnect, false);
    }
}

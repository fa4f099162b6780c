/*
 * Turns presses and drags on a board-sized widget into tile coordinates and broadcasts them as
 * press, click and swipe events. SetNewSize fits the catcher to the board on Start and on every
 * DrawBoard event. OnPress stores the pressed tile, which OnClick reuses and OnDrag takes as the
 * start of a swipe. Each drag step that enters another tile broadcasts a one-tile move and makes
 * that tile the new start, so one long drag yields a chain of moves. The first coordinate is the
 * row counted from the top, the second the column.
 */
using Assets.Scripts.Match3;
using UnityEngine;

public class UIBoardClickCatcher : MonoBehaviour
{
    public UIWidget WidgetCather;
    int _tileX;
    int _tileY;
    bool _isPressed;

    Vector2 _delta;
    int _prevX;
    int _prevY;

    void Awake()
    {
        Messenger.AddListener(GameEvents.DrawBoard.ToString(), SetNewSize);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener(GameEvents.DrawBoard.ToString(), SetNewSize);
    }

    private void Start()
    {
        SetNewSize();
    }

    void SetNewSize()
    {
        // GetLength(1) is the column count and gives the width; GetLength(0) is the row count and
        // gives the height.
        var widthI = BoardVisualController.Instance.TileSize * GameLoader.Instance.CurGC.CurrentBoard.GetLength(1);
        var heightI = BoardVisualController.Instance.TileSize * GameLoader.Instance.CurGC.CurrentBoard.GetLength(0);

        // The rectangle is centred on the local origin, which the tile formulas rely on when they
        // measure from corner 0.
        WidgetCather.SetRect(-widthI/2f, -heightI/2f, widthI, heightI);
    }

	void OnPress (bool isPress)
    {
        // On release, the drag sum and the pressed flag are cleared and the last pressed tile is
        // broadcast with false.
        if (!isPress)
        {
            _delta = Vector2.zero;
            _isPressed = false;
            Messenger.Broadcast<CoordinatsPair, bool>(GameEvents.PressOnTile.ToString(), new CoordinatsPair(_tileX, _tileY), false);
            return;
        }
	    // A second press while one is held is ignored, so the stored start tile stays put.
	    if (_isPressed)
            return;
	    _isPressed = true;
        Vector3 lPos = transform.InverseTransformPoint(UICamera.lastHit.point);
        // Distances from localCorners[0], the widget's bottom-left corner in NGUI.
        var dX = Mathf.Abs(WidgetCather.localCorners[0].x - lPos[0]);
        var dY = Mathf.Abs(WidgetCather.localCorners[0].y - lPos[1]);
        // The cast binds before the division, so this is integer division; with 8 rows, TileSize
        // 100 and dY 250 the row is 8 - 2 - 1 = 5.
        _tileX = GameLoader.Instance.CurGC.CurrentBoard.GetLength(0) - (int)dY / BoardVisualController.Instance.TileSize - 1;
        // With dX 130 and TileSize 100 the column is 1.
        _tileY = (int)dX / BoardVisualController.Instance.TileSize;
        _prevX = _tileX;
        _prevY = _tileY;
        Messenger.Broadcast<CoordinatsPair, bool>(GameEvents.PressOnTile.ToString(), new CoordinatsPair(_tileX, _tileY), true);
    }

    /// <summary>
    /// The click reuses the tile stored by OnPress rather than hit-testing again.
    /// </summary>
    void OnClick()
    {
        Messenger.Broadcast<CoordinatsPair>(GameEvents.ClickOnTile.ToString(), new CoordinatsPair(_tileX, _tileY));
    }

    void OnDrag(Vector2 delta)
    {
        _delta += delta;
        Vector3 lPos = transform.InverseTransformPoint(UICamera.lastHit.point);
        var dX = Mathf.Abs(WidgetCather.localCorners[0].x - lPos[0]);
        var dY = Mathf.Abs(WidgetCather.localCorners[0].y - lPos[1]);

        var nX = GameLoader.Instance.CurGC.CurrentBoard.GetLength(0) - (int)dY / BoardVisualController.Instance.TileSize - 1;
        var nY = (int)dX / BoardVisualController.Instance.TileSize;

        // Nothing is broadcast while the pointer stays inside the previous tile.
        if (nX != _prevX || _prevY != nY)
        {
            // A jump of more than one tile is cut to one step toward it; previous row 3 and new
            // row 6 give row 4.
            if (Mathf.Abs(_prevX - nX) > 1)
                nX = _prevX > nX ? _prevX - 1 : _prevX + 1;
            if (Mathf.Abs(_prevY - nY) > 1)
                nY = _prevY > nY ? _prevY - 1 : _prevY + 1;

            // When both row and column changed, the change across the smaller component of the
            // accumulated drag is dropped (a mostly horizontal drag keeps the column), so each
            // event is a one-step move.
            if (nX != _prevX && _prevY != nY)
            {
                if(Mathf.Abs(_delta.x)>Mathf.Abs(_delta.y))
                    nX = _prevX;
                else
                    nY = _prevY;
            }

            // The array holds new row, new column, previous row, previous column.
            Messenger.Broadcast<int[]>(GameEvents.SwipeGem.ToString(), new[] { nX, nY, _prevX, _prevY});
            _prevX = nX; 
            _prevY = nY;
            // Clearing the sum makes the next tie-break use only the motion since this step.
            _delta = Vector2.zero;
        }
    }

    /// <summary>
    /// Broadcasts a swipe direction for the pressed tile once the summed drag exceeds TileSize / k
    /// on either axis; with TileSize 100 and k 2 the threshold is 50, and a sum of (60, -20) gives
    /// Right.
    /// </summary>
    void DeltaChecker(float k)
    {
        if (Mathf.Abs(_delta.x) < BoardVisualController.Instance.TileSize / k && Mathf.Abs(_delta.y) < BoardVisualController.Instance.TileSize / k)
            return;
        
        Direct dir;
        // The larger axis decides; on a tie the vertical axis is chosen.
        if (Mathf.Abs(_delta.x) > Mathf.Abs(_delta.y))
            dir = _delta.x > 0 ? Direct.Right : Direct.Left;
        else
            dir = _delta.y > 0 ? Direct.Up : Direct.Down;

        Messenger.Broadcast<Direct, int[]>(GameEvents.SwipeGem.ToString(), dir, new[] {_tileX, _tileY});
        _delta = Vector2.zero;
    }
}

/*
 * Draws one board tile from its logic Tile and plays queued visual actions on its background
 * layers. The Set* methods read LogicTile and show, hide, rename or flip NGUI sprites for the
 * background layers, borders, teleport markers, delivery carts and admin-only debug markers. Layer
 * 3 lives on a separate TileUpMono. Actions arrive through PlayEcAction from the base ObjectMono.
 * Each handler ends by calling CompliteEcAction, either at once or from a tween's completion.
 * ComplitePlay then drops the finished head of _actionQueue and starts the next action.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Match3
{
    [ExecuteInEditMode]
    public class TileMono : ObjectMono
    {
        /// <summary>
        /// Every Set* method and CheckAutoMover read this tile, so it must be assigned before any
        /// of them runs.
        /// </summary>
        public Tile LogicTile;
        public UISprite BgTile;
        public UISprite BgTileLayer2;
        public UISprite BorderTop;
        public UISprite BorderLeft;
        public UISprite BorderRight;
        public UISprite BorderBottom;
        /// <summary>
        /// Holds the layer-3 sprite. SetBgLayer3 does nothing when this is null.
        /// </summary>
        public TileUpMono TileUp;
        /// <summary>
        /// Admin-only label that shows an auto-mover's order number, tinted by its auto-mover
        /// group.
        /// </summary>
        public UILabel WaterId;
        public UISpriteAnimationExt SpriteAnimation;
        public GameObject DownCart;
        public GameObject UpCart;
        /// <summary>
        /// Sprite names for the teleport entry and exit markers that SetTeleports assigns.
        /// </summary>
        const string InTp = "teleportin";
        const string OutTp = "teleportout";

        public UISprite TeleportDown;
        public UISprite TeleportTop;

        public UILabel TeleportDownDebugL;
        public UILabel TeleportTopDebugL;

        public UISprite AdminSpawn;
        public UISprite AdminEnd;

        /// <summary>
        /// Maps BorderFlip values to NGUI flips for SetBorders. A BorderFlip value outside these
        /// four keys makes the lookup throw.
        /// </summary>
        private readonly Dictionary<BorderFlip, UIBasicSprite.Flip> _nguiFlip = new Dictionary<BorderFlip, UIBasicSprite.Flip>()
        {
            {BorderFlip.None,UIBasicSprite.Flip.Nothing},
            {BorderFlip.TopToBottom,UIBasicSprite.Flip.Vertically},
            {BorderFlip.LeftToRight,UIBasicSprite.Flip.Horizontally},
            {BorderFlip.Both,UIBasicSprite.Flip.Both}
        };

        /// <summary>
        /// Debug tint per auto-mover group in SetDebugStaff: AutoMover1 red, 2 green, 3 blue, 4
        /// yellow, 5 magenta, 6 cyan. Any other tile type throws on lookup.
        /// </summary>
        private readonly Dictionary<TileTypes, Color> _autoMoveColors = new Dictionary<TileTypes, Color>()
        {
            { TileTypes.AutoMover1,new Color(1,0,0,1)},
            { TileTypes.AutoMover2,new Color(0,1,0,1)},
            { TileTypes.AutoMover3,new Color(0,0,1,1)},
            { TileTypes.AutoMover4,new Color(1,1,0,1)},
            { TileTypes.AutoMover5,new Color(1,0,1,1)},
            { TileTypes.AutoMover6,new Color(0,1,1,1)}
        };

        /// <summary>
        /// проверяем, является ли тайл из той же группы авгомовера по его координатам
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private bool CheckAutoMover(int x, int y)
        {
            // Offsets are relative to this tile, so (1, 0) looks up the tile at LogicTile.X + 1,
            // LogicTile.Y. A missing tile gives false. Otherwise the result is true only for an
            // identical TileType, so only tiles of the same auto-mover group match.
            var tile = GameLoader.Instance.CurGC.GetTileByCoords(LogicTile.X + x, LogicTile.Y + y);
            if (tile == null)
            {
                return false;
            }
            return tile.TileType == LogicTile.TileType;
        }

        #region -----дальше все присвоения-----
        /// <summary>
        /// Auto-mover tiles use the water_vert base sprite instead of their own view name. Layers 2
        /// and 3 come from the logic tile in both cases.
        /// </summary>
        public void SetBg()
        {
            if (LogicTile.IsAutoMover())
            {
                SetBgLayer1("water_vert");
            }
            else
            {
                SetBgLayer1(LogicTile.GetViewName());
            }

            SetBgLayer2(LogicTile.GetViewNameLayer2());
            SetBgLayer3(LogicTile.GetViewNameLayer3());
        }

        /// <summary>
        /// A null or empty name hides the sprite and is still assigned. A non-empty name only sets
        /// the sprite name and leaves the active state as it was.
        /// </summary>
        public void SetBgLayer1(string bgName)
        {
            if (string.IsNullOrEmpty(bgName))
            {
                NGUITools.SetActive(BgTile.gameObject, false);
            }
            BgTile.spriteName = bgName;
        }

        /// <summary>
        /// Same rule as layer 1: an empty name hides the sprite, and a non-empty name does not
        /// re-show it.
        /// </summary>
        void SetBgLayer2(string bgName)
        {
            if (string.IsNullOrEmpty(bgName))
            {
                NGUITools.SetActive(BgTileLayer2.gameObject, false);
            }
            BgTileLayer2.spriteName = bgName;
        }

        /// <summary>
        /// With no TileUp the call is ignored. Otherwise it follows the same hide-on-empty rule as
        /// the other layers.
        /// </summary>
        void SetBgLayer3(string bgName)
        {
            if (TileUp == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(bgName))
            {
                NGUITools.SetActive(TileUp.BgTileLayer3.gameObject, false);
            }

            TileUp.BgTileLayer3.spriteName = bgName;
        }

        /// <summary>
        /// A cart shows only on an end tile that has a delivery, and only the one matching gravity:
        /// DownCart for Down, UpCart for Up. Any other gravity direction hides both.
        /// </summary>
        public void SetCart(bool hasDilivery)
        {
            NGUITools.SetActive(DownCart, hasDilivery && LogicTile.IsEnd && LogicTile.GravityDirection == Direct.Down);
            NGUITools.SetActive(UpCart, hasDilivery && LogicTile.IsEnd && LogicTile.GravityDirection == Direct.Up);
        }

        /// <summary>
        /// Both markers are hidden first, so a tile that lost its teleport clears the old sprite.
        /// The entry marker uses TeleportDown under Down gravity and TeleportTop otherwise. The
        /// exit marker uses TeleportDown only under Up gravity. Under any gravity other than Down,
        /// both are flipped on both axes. Example: with Down gravity and both TpIn and TpOut set,
        /// TeleportDown shows teleportin and TeleportTop shows teleportout.
        /// </summary>
        public void SetTeleports()
        {
            NGUITools.SetActive(TeleportDown.gameObject, false);
            NGUITools.SetActive(TeleportTop.gameObject, false);

            if (LogicTile.TpIn > 0)
            {
                var sprite = LogicTile.GravityDirection == Direct.Down ? TeleportDown : TeleportTop;

                NGUITools.SetActive(sprite.gameObject, true);
                sprite.spriteName = InTp;
                sprite.flip = LogicTile.GravityDirection == Direct.Down ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Both;
            }

            if (LogicTile.TpOut > 0)
            {
                var sprite = LogicTile.GravityDirection == Direct.Up ? TeleportDown : TeleportTop;
                NGUITools.SetActive(sprite.gameObject, true);
                sprite.spriteName = OutTp;
                sprite.flip = LogicTile.GravityDirection == Direct.Down ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Both;
            }
        }

        /// <summary>
        /// All debug labels are hidden up front. When the admin check passes, they are re-shown for
        /// this tile. Otherwise only the end and spawn markers are also hidden.
        /// </summary>
        public void SetDebugStaff()
        {
            if (TeleportTopDebugL != null)
                NGUITools.SetActive(TeleportTopDebugL.gameObject, false);
            if (TeleportDownDebugL != null)
                NGUITools.SetActive(TeleportDownDebugL.gameObject, false);
            if (WaterId != null)
                NGUITools.SetActive(WaterId.gameObject, false);

            if (ConfigManager.GetConfig().AdminIsApproved())
            {
                if (LogicTile.TpIn > 0)
                {
                    // The labels mirror SetTeleports: the entry number goes on the gravity-side
                    // label and the exit number on the other.
                    var label = LogicTile.GravityDirection == Direct.Down ? TeleportDownDebugL : TeleportTopDebugL;
                    label.text = LogicTile.TpIn.ToString();
                    NGUITools.SetActive(label.gameObject, true);
                }

                if (LogicTile.TpOut > 0)
                {
                    var label = LogicTile.GravityDirection == Direct.Up ? TeleportDownDebugL : TeleportTopDebugL;
                    label.text = LogicTile.TpOut.ToString();
                    NGUITools.SetActive(label.gameObject, true);
                }

                if (AdminEnd != null)
                {
                    NGUITools.SetActive(AdminEnd.gameObject, LogicTile.IsEnd);
                    // Under Down gravity the end marker sits below the tile (y -54), and above it
                    // otherwise. The spawn marker below mirrors this.
                    AdminEnd.gameObject.transform.localPosition = new Vector3(-32, LogicTile.GravityDirection == Direct.Down ? -54 : 54, 0);
                }

                if (AdminSpawn != null)
                {
                    NGUITools.SetActive(AdminSpawn.gameObject, LogicTile.IsStart);
                    AdminSpawn.gameObject.transform.localPosition = new Vector3(-32, LogicTile.GravityDirection == Direct.Down ? 54 : -54, 0);
                }

                if (LogicTile.IsAutoMover() && WaterId != null)
                {
                    NGUITools.SetActive(WaterId.gameObject, true);
                    WaterId.text = LogicTile.AutoMoverOrderNum.ToString();
                    // Throws if the tile type is not one of the six auto-mover keys.
                    WaterId.color = _autoMoveColors[LogicTile.TileType];

                    SpriteAnimation.enabled = true;

                    SpriteAnimation.NamePrefix = "bubbles_0";
                    SpriteAnimation.SetRepeatCount(-1);
                    // The integer Random.Range excludes its upper bound, so each bubble animation
                    // runs at 4 to 11 frames per second and neighbouring tiles usually differ.
                    SpriteAnimation.FramesPerSecond = Random.Range(4, 12);
                    SpriteAnimation.Play();
                }
                else
                {
                    if (SpriteAnimation != null)
                    {
                        SpriteAnimation.enabled = false;
                    }
                }
            }
            else
            {
                if (AdminEnd != null)
                {
                    NGUITools.SetActive(AdminEnd.gameObject, false);
                }

                if (AdminSpawn != null)
                {
                    NGUITools.SetActive(AdminSpawn.gameObject, false);
                }
            }
        }

        /// <summary>
        /// Each side is handled on its own: a null or empty name hides that border, otherwise the
        /// name and the mapped flip are applied. A border is never re-activated here.
        /// </summary>
        public void SetBorders(string topName, BorderFlip bfTop,
            string btmName, BorderFlip bfBtm,
            string leftName, BorderFlip bfLeft,
            string rightName, BorderFlip bfRight)
        {
            if (string.IsNullOrEmpty(topName))
            {
                NGUITools.SetActive(BorderTop.gameObject, false);
            }
            else
            {
                BorderTop.spriteName = topName;
                BorderTop.flip = _nguiFlip[bfTop];

            }

            if (string.IsNullOrEmpty(btmName))
            {
                NGUITools.SetActive(BorderBottom.gameObject, false);
            }
            else
            {
                BorderBottom.spriteName = btmName;
                BorderBottom.flip = _nguiFlip[bfBtm];
            }

            if (string.IsNullOrEmpty(leftName))
            {
                NGUITools.SetActive(BorderLeft.gameObject, false);
            }
            else
            {
                BorderLeft.spriteName = leftName;
                BorderLeft.flip = _nguiFlip[bfLeft];
            }

            if (string.IsNullOrEmpty(rightName))
            {
                NGUITools.SetActive(BorderRight.gameObject, false);
            }
            else
            {
                BorderRight.spriteName = rightName;
                BorderRight.flip = _nguiFlip[bfRight];
            }
        }

        #endregion

        /// <summary>
        /// Runs when the current action finishes. It drops that action from the head of the shared
        /// _actionQueue and starts the next one only if one remains, so an empty queue simply
        /// stops.
        /// </summary>
        protected override void ComplitePlay()
        {
            _actionQueue.RemoveAt(0);
            if (_actionQueue.Count > 0)
            {
                PlayChainQueue();
            }
        }

        /// <summary>
        /// Dispatches on the action's runtime type through TypeEcDict. Tiles handle only code 9
        /// (tween move) and code 10 (sprite rename). Unknown types and other codes are logged
        /// without calling CompliteEcAction.
        /// </summary>
        protected override void PlayEcAction(EcActionBase ecActionBase)
        {
            var type = ecActionBase.GetType();
            if (!TypeEcDict.ContainsKey(type))
            {
                Debug.LogError("Undiffended action");
                return;
            }

            switch (TypeEcDict[type])
            {
                case 9:
                    PlayEcActionTweenMoverT((EcActionTweenMoverTile)ecActionBase);
                    break;
                case 10:
                    PlayEcSpriteRenamerT((EcSpriteRenamerTile)ecActionBase);
                    break;
                default:
                    Debug.LogError("Undiffended action for this object");
                    break;
            }
        }

        /// <summary>
        /// Layer 2 renames BgTileLayer2 and layer 3 renames the TileUp sprite. Any other layer
        /// changes nothing, but the action still completes so the queue keeps moving.
        /// </summary>
        private void PlayEcSpriteRenamerT(EcSpriteRenamerTile ec)
        {
            if (ec.Layer == 2)
            {
                BgTileLayer2.spriteName = ec.NewSpriteName;
            }

            if (ec.Layer == 3)
            {
                TileUp.BgTileLayer3.spriteName = ec.NewSpriteName;
            }

            CompliteEcAction();
        }


        /// <summary>
        /// Layer 3 targets TileUp's sprite, and every other layer value falls back to BgTileLayer2.
        /// </summary>
        private void PlayEcActionTweenMoverT(EcActionTweenMoverTile ec)
        {

            UISprite moverLayer;

            if (ec.Layer != 3)
            {
                moverLayer = BgTileLayer2;
            }
            else
            {
                moverLayer = TileUp.BgTileLayer3;
            }

            // Durations under 0.01 s are applied at once; the position change is added as an
            // offset only when the action is marked relative, while the scale is set absolutely.
            if (Mathf.Abs(ec.TweenDuration) < 0.01f)
            {
                moverLayer.transform.localPosition = ec.IsRealative ? moverLayer.transform.localPosition + ec.TweenChangePos : ec.TweenChangePos;
                moverLayer.transform.localScale = ec.TweenChangeScale;

                // Completing synchronously and returning keeps the tween path below from also
                // completing this action.
                CompliteEcAction();
                return;
            }


            // Position and scale share one Sequence. Join starts the scale tween together with the
            // position tween, so both take TweenDuration and the action completes once, when the
            // sequence ends. Example: a relative move of (0, 100) over 0.5 s ends 100 units above
            // the start while the scale reaches TweenChangeScale.
            Sequence mySequence = DOTween.Sequence();

            var tweenerPos = moverLayer.transform.DOLocalMove(ec.TweenChangePos, ec.TweenDuration, false);

            if (ec.IsRealative)
            {
                tweenerPos.SetRelative();
            }
            // Only the position tween gets the ease curve; the scale tween keeps DOTween's default
            // ease.
            tweenerPos.SetEase(ec.EaseCurve);

            mySequence.Append(tweenerPos);

            var tweenerScale = moverLayer.transform.DOScale(ec.TweenChangeScale, ec.TweenDuration);

            mySequence.Join(tweenerScale);

            mySequence.OnComplete(CompliteEcAction);
        }
    }
}

/*
 * Holds the third background layer sprite, which TileMono renames and tweens.
 */
using DG.Tweening;

using UnityEngine;

namespace Assets.Scripts.Match3
{
    public class TileUpMono : MonoBehaviour
    {
        public UISprite BgTileLayer3;
    }
}

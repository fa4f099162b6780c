/*
 * Turns a logical gem matrix into pooled visual gems under an NGUI grid. Awake keeps the first
 * instance as the static singleton and destroys later ones. Init fetches the gem pool by name, so
 * that pool must be registered before Awake runs. DrawBoard despawns the last board's visuals,
 * spawns one per gem and sizes the grid from BoardVisualController's tile size.
 */
using Assets.Scripts.Match3;
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

namespace Assets.Scripts.Match3
{
    public class GemsCreator : MonoBehaviour
    {
        public UIGrid GridGems;
        public Transform GemMonoPrefab;
        private SpawnPool _gemPool;

        private static GemsCreator _sInstance;
        public static GemsCreator instance
        {
            get { return _sInstance; }
        }

        void Awake()
        {
            if (!Application.isPlaying) return;
            if (_sInstance == null)
            {
                _sInstance = this;
                _sInstance.Init();
            }
            else
            {
                Debug.LogWarning("SINGLTONE DESTROY - some times this problem");
                Destroy(gameObject);
            }
        }

        void Init()
        {
            _gemPool = PoolManager.Pools[PoolNames.Gems.ToString()];
        }

        private List<GemMono> _visualList = new List<GemMono>();

        /// <summary>
        /// The returned matrix is indexed by each gem's own X and Y, not by visit order, so every
        /// gem needs coordinates inside the board; null means a spawned object had no GemMono.
        /// </summary>
        public GemMono[,] DrawBoard(Gem[,] gemBoard)
        {
            foreach (var gem in _visualList)
            {
                _gemPool.Despawn(gem.transform);
            }
            _visualList = new List<GemMono>();
            GemMono[,] visualMatr = new GemMono[gemBoard.GetLength(0), gemBoard.GetLength(1)];
            foreach (Gem logicGem in gemBoard)
            {

                GemMono newGemMono = _gemPool.Spawn(GemMonoPrefab).GetComponent<GemMono>();
                if (newGemMono == null)
                {
                    Debug.LogError("ERORR NOT FOUND GemMono");
                    return null;
                }
                newGemMono.gameObject.SetToParent(GridGems.transform);
                NGUITools.MarkParentAsChanged(newGemMono.gameObject);
                visualMatr[logicGem.X, logicGem.Y] = newGemMono;
                newGemMono.LogicGem = logicGem;
                newGemMono.SetName();
                newGemMono.SetView();
                _visualList.Add(newGemMono);
            }

            GridGems.cellHeight = BoardVisualController.Instance.TileSize;
            GridGems.cellWidth = BoardVisualController.Instance.TileSize;
            // One line per first index: an 8 by 9 board gives 9 gems per line, and foreach visits
            // a two-dimensional array row by row, so children are added in that order.
            GridGems.maxPerLine = gemBoard.GetLength(1);
            GridGems.repositionNow = true;
            GridGems.Reposition();
            return visualMatr;
        }
    }
}

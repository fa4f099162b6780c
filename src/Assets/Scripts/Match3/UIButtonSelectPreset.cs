/*
 * Palette button that selects one gem or tile preset at a time. The static CurPreset holds the
 * selection, and the static _sameButtons list gathers the IsSelect marker of every instance.
 * Clicking the current preset clears the selection. Clicking another one passes the shared list
 * and this button's marker to ToogleElements and makes this button current.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Match3;

namespace Assets.Scripts.Match3
{
    public class UIButtonSelectPreset : MonoBehaviour, IDoLogic
    {
        /// <summary>
        /// Shared across every instance, so there is at most one current preset in the whole scene.
        /// </summary>
        public static UIButtonSelectPreset CurPreset;

        public GemMono Gem;
        public TileMono Tile;

        public GameObject IsSelect;

        private static List<GameObject> _sameButtons;
        public int PriorityOrder = 1;

        private void Awake()
        {
            if (Gem != null)
                Gem.SetView();
            if (Tile != null)
            {
                Tile.SetBg();
                Tile.SetDebugStaff();
            }

            if (_sameButtons == null)
                _sameButtons = new List<GameObject>();

            // Each instance adds its marker once in Awake. The list is static, so it keeps those
            // entries for the rest of the session.
            _sameButtons.Add(IsSelect);
        }

        public void DoLogic()
        {
            if (CurPreset == this)
            {
                Deactive();
            }
            else
            {
                TormenexStatic.ToogleElements(_sameButtons, IsSelect);
                CurPreset = this;
            }
        }

        private void OnEnable()
        {
            // Every enable clears the marker and resets CurPreset to null, even when another
            // button was the one selected.
            Deactive();
        }

        private void Deactive()
        {
            NGUITools.SetActive(IsSelect, false);
            CurPreset = null;
        }

        public int Priority { get { return PriorityOrder; } set { PriorityOrder = value; } }
    }
}

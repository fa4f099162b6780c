/*
 * Admin-only row of buttons for switching between variants of the current level. On GameStart it
 * asks LoadServerLevels for the menu entry of the current level. It then shows one button per
 * selection, up to Vars.Length, and colours the variant that is loaded now green. Clicking a
 * button loads the level whose name is on its label.
 */
using Assets.Scripts.Match3;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    public class UIButtonSelectLevelVariation : MonoBehaviour
    {
        /// <summary>
        /// Vars and VarsLabels are matched by index, so VarsLabels needs at least as many entries
        /// as Vars.
        /// </summary>
        public GameObject[] Vars;
        public UILabel[] VarsLabels;

        private LevelChap _menu;

        private void Awake()
        {
            if (!ConfigManager.GetConfig().AdminIsApproved())
                Destroy(gameObject);
        }
        private void OnEnable() { Messenger.AddListener(GameEvents.GameStart.ToString(), GameStart); }
        private void OnDisable() { Messenger.RemoveListener(GameEvents.GameStart.ToString(), GameStart); }
        private void GameStart() { UpdateView(); }

        public void SelectVariation(GameObject go)
        {
            for (int i = 0; i < Vars.Length; i++)
            {
                GameObject v = Vars[i];
                if (go == v)
                {
                    Debug.Log("Select " + VarsLabels[i].text);
                    // The label text is used as the level name for the lookup, so it must match
                    // what UpdateView wrote.
                    GameLoader.Instance.LoadLevel(LoadServerLevels.Instance.LoadLevelByName(VarsLabels[i].text));
                    return;
                }
            }
        }

        private void UpdateView()
        {
            _menu = LoadServerLevels.Instance.LoadMenuLevel((int)GameLoader.Instance.Level);

            for (int i = 0; i < Vars.Length; i++)
            {
                GameObject v = Vars[i];

                // Buttons beyond the number of selections are hidden. If no menu entry exists for
                // the level, every button is hidden.
                if (_menu != null && i < _menu.Selection.Count)
                {
                    v.SetActive(true);
                    VarsLabels[i].text = _menu.GetNameSelLevel(_menu.Selection[i]);
                    VarsLabels[i].color = GameLoader.Instance.CurGC.CurLevelSettings.GelLevelId() == _menu.GetNameSelLevel(_menu.Selection[i]) ? Color.green : Color.white;
                }
                else
                {
                    v.SetActive(false);
                }
            }
        }
    }
}

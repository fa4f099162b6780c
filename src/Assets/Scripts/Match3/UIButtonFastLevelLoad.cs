/*
 * Admin-only button that loads the level Delta steps away from the current one. On GameStart its
 * label is refreshed to show that target. When activated through IDoLogic, it stores the target
 * under the "LevelSelectToLoad" key and then calls RunDefaultLevel.
 */
using Assets.Scripts.Match3;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    public class UIButtonFastLevelLoad : MonoBehaviour, IDoLogic
    {
        public UILabel NumLevel;
        public int Delta;
        public int PriorityOrder = 1;

        private void Awake()
        {
            if (!ConfigManager.GetConfig().AdminIsApproved())
                Destroy(gameObject);
        }
        // Subscribes on each enable. If the object is destroyed by the admin check, OnDisable
        // removes the listener.
        private void OnEnable() { Messenger.AddListener(GameEvents.GameStart.ToString(), GameStart); }
        private void OnDisable() { Messenger.RemoveListener(GameEvents.GameStart.ToString(), GameStart); }
        private void GameStart() { UpdateView(); }

        private void UpdateView()
        {
            // Example: at level 10 with Delta -1, the label reads 9.
            NumLevel.text = ((int)GameLoader.Instance.Level + Delta).ToString();
        }

        public void DoLogic()
        {
            // The key is written before RunDefaultLevel is called, using the same sum as the
            // label.
            Eprefs.SetInt("LevelSelectToLoad", (int)GameLoader.Instance.Level + Delta);
            GameLoader.Instance.RunDefaultLevel();
        }

        public int Priority { get { return PriorityOrder; } set { PriorityOrder = value; } }


    }
}

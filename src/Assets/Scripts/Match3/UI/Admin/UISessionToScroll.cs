/*
 * Rebuilds a scroll grid with one tick button per turn of a session. The grid reacts when a
 * LoadSessionToUI message carries a SessionStackTrace. Listening starts in Awake and stops in
 * OnDestroy.
 */
using Assets.Scripts.Match3;
using UnityEngine;

namespace Assets.Scripts.Match3.UI.Admin
{
    public class UISessionToScroll : UIGridBase
    {
        public GameObject SessionTickPref;

        private void Awake()
        {
            Messenger.AddListener<SessionStackTrace>(GameEvents.LoadSessionToUI.ToString(), Load);
        }

        private void OnDestroy()
        {
            Messenger.RemoveListener<SessionStackTrace>(GameEvents.LoadSessionToUI.ToString(), Load);
        }

        private void Load(SessionStackTrace s)
        {
            // Old buttons are removed first, so loading a second session does not add its turns
            // after the first one's.
            DelAllElementsInGrid();
            Debug.Log("Turns in session " + s.SessionsTurns.Count);
            for (int i = 0; i < s.SessionsTurns.Count; i++)
            {
                GameObject go = TormenexStatic.InstantiateInParent(SessionTickPref, Grid.transform);
                UIButtonSelectSessionTick d = go.GetComponent<UIButtonSelectSessionTick>();
                if (d == null)
                {
                    Debug.LogError("Not found component");
                }
                else
                {
                    // Buttons are numbered from zero, and only the final turn gets last = true.
                    // For 3 turns the ids are 0, 1 and 2, and only button 2 is flagged.
                    d.Setup(i, i + 1 == s.SessionsTurns.Count);
                }
            }

            Reposition();
        }
    }
}

/*
 * Two buttons fetch data for level 1 through the LoadServerLevels singleton: one logs its chapter
 * configuration, and the other logs the session's board gem collection and then each gem in it.
 */
using Assets.Scripts.Match3;
using Assets.Scripts.Match3.SerializeJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestLoadLevelWebgl : MonoBehaviour {

    public TestLoadLevelWebgl()
    {

    }

    public void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 100, 100), "Load LS"))
        {
            ChapterConfigs cha = LoadServerLevels.Instance.LoadChapConfByLevelId(1);
            Debug.Log(cha);
        }

        if (GUI.Button(new Rect(0, 100, 100, 100), "Load ses"))
        {
            SessionStackTrace st = LoadServerLevels.Instance.LoadLevelDataById(1);
            Debug.Log(st.LvlSettings.BoardGems);
            Gem g;
            foreach (Gem val in st.LvlSettings.BoardGems)
            {
                g = val;
                Debug.Log(g);
            }
        }
    }
}

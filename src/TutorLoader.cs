/*
 * Hosts the tutorials for the loaded level. Awake registers this object as Instance and starts
 * unlocked. For each TutorList entry whose level matches LevelSelectToLoad (default 1) and whose
 * completion flag is not set, it puts the game controller in tutorial mode and instantiates the
 * tutorial prefab under this object. It also provides the lock and unlock pair that toggles the
 * tutorial panel, two NGUI cameras and the interface-lock broadcast.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3;
using UnityEngine;
/// <summary>
/// основное управление туториалом
/// 
/// лежит на объекте, который создается при загрузке уровня
/// </summary>
public class TutorLoader : MonoBehaviour
{
    public static TutorLoader Instance;


    public List<TutorItem> TutorList;

    public UIPanel TutorialPanel;

    void Awake()
    {
        Instance = this;
        // Starts from a hidden panel and an unlocked interface before any tutorial locks again.
        DeActivateTutorLock();

        Debug.Log("Check tutors for level " + Eprefs.GetInt("LevelSelectToLoad", 1));
        //проверим пофайлово
        foreach (var item in TutorList)
        {

            //если таковой уровень ест в обучалке
            if (item.LevelNumBer == Eprefs.GetInt("LevelSelectToLoad", 1))
            {
                //то завалим пройдено ли оно
                if (Eprefs.GetInt(SK.TutorComplitePrefix + item.TutorId, 0) == 1)
                {
                    Debug.Log("tutor is Done");
                    // A finished tutorial is skipped without setting InTutor, so a level whose
                    // tutorials are all done stays out of tutorial mode.
                    continue;
                }
                //иначе грузим его

                GameLoader.Instance.CurGC.InTutor = true;
                // Every matching unfinished entry is instantiated, so two entries for one level
                // load two tutorials.
                var go = TormenexStatic.InstantiateInParent(item.ResourcesPath, transform);
                var tut = go.GetComponent<TutorBase>();
                // A mismatched IdTutor is only logged; the instance stays loaded and uses its own
                // IdTutor for Eprefs keys.
                if (tut.IdTutor != item.TutorId)
                {
                    Debug.LogError("WRONG TUTOR ID");
                }
            }

        }

    }


    public void SetTutorialPanel(bool active)
    {
        NGUITools.SetActive(TutorialPanel.gameObject, active);
    }

    public void ActivateTutorLock()
    {
        SetTutorialPanel(true);

        // Lock and unlock send the same three broadcasts with opposite flags, so calls must pair
        // up to restore the scene.
        Messenger.Broadcast(GameEvents.CameraToggle.ToString(), CameraNames.MaskNGUI, true);
        Messenger.Broadcast(GameEvents.CameraToggle.ToString(), CameraNames.SecondNGUI, true);
        Messenger.Broadcast(GameEvents.InterfaceLock.ToString(), true);
    }

    public void DeActivateTutorLock()
    {
        SetTutorialPanel(false);
        Messenger.Broadcast(GameEvents.CameraToggle.ToString(), CameraNames.MaskNGUI, false);
        Messenger.Broadcast(GameEvents.CameraToggle.ToString(), CameraNames.SecondNGUI, false);
        Messenger.Broadcast(GameEvents.InterfaceLock.ToString(), false);
    }

    [System.Serializable]
    public class TutorItem
    {
        public int LevelNumBer;
        public int TutorId;
        public string ResourcesPath;
    }
}

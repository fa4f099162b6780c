/*
 * Hosts the menu tutorials. Awake registers this object as Instance and starts unlocked.
 * CheckTutorial loads, for the given level number, each TutorList entry not yet flagged under
 * SK.TutorMenuComplitePrefix, instantiates its prefab under this object, and broadcasts
 * SelectLevel to start it. The lock and unlock pair mirrors TutorLoader's panel, camera and
 * interface-lock broadcasts.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3;
using UnityEngine;
/// <summary>
/// основное управление туториалов в менюшке
/// 
/// лежит на объекте, который создается при каждом переходе в меню уровня
/// </summary>
public class TutorLoaderMenu : MonoBehaviour
{
    public static TutorLoaderMenu Instance;


    public List<TutorItem> TutorList;

    public UIPanel TutorialPanel;
    void Awake()
    {
        Instance = this;
        DeActivateTutorLock();

    }

    public void CheckTutorial(int levelNumber)
    {
        // The log reads LevelSelectToLoad, but matching uses the levelNumber argument.
        Debug.Log("Check tutors for level " + Eprefs.GetInt("LevelSelectToLoad", 1));
        //проверим пофайлово
        foreach (var item in TutorList)
        {

            //если таковой уровень ест в обучалке
            if (item.LevelNumBer != levelNumber)
            {
                continue;
            }

            // Menu tutorials use their own prefix, so finishing the in-game tutorial with the same
            // id does not skip this one.
            if (Eprefs.GetInt(SK.TutorMenuComplitePrefix + item.TutorId, 0) == 1)
            {
                Debug.Log("tutor is Done");
                continue;
            }

            //иначе грузим его
            var go = TormenexStatic.InstantiateInParent(item.ResourcesPath, transform);
            var tutor = go.GetComponent<TutorBase>();

            // Unity runs Awake on an active prefab during instantiation, so the new tutorial has
            // already subscribed StartTutor when this broadcast fires. Every SelectLevel listener
            // receives it, including tutorials loaded earlier.
            Messenger.Broadcast(GameEvents.SelectLevel.ToString());
            if (tutor.IdTutor != item.TutorId)
            {
                // A mismatch is only logged; the loaded tutorial keeps running.
                Debug.LogError("WRONG TUTOR ID");
            }
        }
    }

    public void SetTutorialPanel(bool activateState)
    {
        NGUITools.SetActive(TutorialPanel.gameObject, activateState);
    }


    public void ActivateTutorLock()
    {
        SetTutorialPanel(true);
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

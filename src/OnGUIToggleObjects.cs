/*
 * Draws a debug button that shows one group of objects at a time and moves to the next group on
 * each click.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class OnGUIToggleObjects : MonoBehaviour {
    public List<ToggleGroup> ToggleObjectsGroups;
    private int _index;

    public void OnGUI()
    {
        if (GUI.Button(new Rect(0,0,100,100),"Next Group "+_index))
        {
            ToggleObjects();
        }
    }

    private void ToggleObjects()
    {
        // Wraps past the last group, so with three groups the clicks show 0, 1, 2 and then 0
        // again.
        if (_index >= ToggleObjectsGroups.Count)
        {
            _index = 0;
        }
        // Every group is switched off first, so an object listed in several groups stays on only
        // if the current group holds it.
        foreach (var go in ToggleObjectsGroups.SelectMany(toggleGroup => toggleGroup.Objects))
        {
            go.SetActive(false);
        }
        for (int i = 0; i < ToggleObjectsGroups.Count; i++)
        {
            var toggleGroup = ToggleObjectsGroups[i];
            foreach (var go in toggleGroup.Objects)
            {
                if (i == _index) 
                {
                    go.SetActive(true);
                }
            }
        }
        // Moved on after showing, so the label gives the next index, which can equal Count until
        // the next click wraps it.
        _index ++;
    }

    [System.Serializable]
    public class ToggleGroup
    {
        public List<GameObject> Objects;
    }


}

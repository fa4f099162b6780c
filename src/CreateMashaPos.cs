/*
 * Edit-mode tool that adds or removes marker objects under each point in SetPoints. The SetNow and
 * DelNow checkboxes work as one-shot buttons: Update resets the flag and then runs the action.
 */
using UnityEngine;
using Assets.Scripts.Match3;

[ExecuteInEditMode]
public class CreateMashaPos : MonoBehaviour
{
    public GameObject[] SetPoints;
    public GameObject Pref;

    public bool SetNow;
    public bool DelNow;

    private void Update()
    {
        if (SetNow)
        {
            SetNow = false;
            Set();
        }

        if (DelNow)
        {
            DelNow = false;
            Del();
        }
    }

    private void Set()
    {
        foreach (var go in SetPoints)
        {
            var o = TormenexStatic.InstantiateInParent(Pref, go.transform);
            // The name joins the prefab object's ToString onto "DebugPos ".
            o.name = "DebugPos " + Pref;
        }
    }

    private void Del()
    {
        foreach (var go in SetPoints)
        {
            // This removes every child of each point, not only the markers that Set created.
            go.transform.DestroyChildren();
        }
    }
}

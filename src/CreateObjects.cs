/*
 * An editor tool that also runs in edit mode: setting Now makes the next Update clear it,
 * optionally delete the children and instantiate Count copies of Prefab under this object, named
 * Prefab name plus _0, _1 and so on, logging the time TormenexStatic.TimeCheck returns.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CreateObjects : MonoBehaviour
{
    public bool Now;
    public bool DeleteChildrens;
    public GameObject Prefab;
    public int Count;


    private void Update()
    {
        if (Now)
        {
            Now = false;
            var time = TormenexStatic.TimeCheck(Create);
            Debug.Log("Create done time " + time);
        }
    }


    void Create()
    {
        if (DeleteChildrens)
        {
            TormenexStatic.DestroyChildrens(transform);
        }
        for (int i = 0; i < Count; i++)
        {
            var go =TormenexStatic.InstantiateInParent(Prefab, transform);
            go.name = Prefab.name + "_" + i;
        }
    }
}

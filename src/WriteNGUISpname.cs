/*
 * Draws an on-screen GUI button whose label shows SomeSp's current sprite name, read every frame
 * in Update, along with the Loc component's string form.
 */
using UnityEngine;

public class WriteNGUISpname : MonoBehaviour
{
    public UISprite SomeSp;

    public I2.Loc.Localize Loc;

    void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 200, 100), "Name " + curnm + " \n" + Loc))
        {


        }
    }

    public void LOCALIZE()
    {
        Debug.Log("123123");
    }

    string curnm;
    void Update()
    {
        curnm = SomeSp.spriteName;
    }
}

/*
 * Holds one list row's name, count and sprite widgets.
 */
using UnityEngine;

public class CountElement : MonoBehaviour
{


    public UILabel NameLabel;
    public UILabel CountLabel;
    public UISprite SpriteView;

}

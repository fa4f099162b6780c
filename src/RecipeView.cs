/*
 * Inspector-wired references for one recipe entry's display: icon, count label, counts, basket
 * sprites, done and not-done views, edit button and completion animation.
 */
using Assets.Scripts.Match3;
using UnityEngine;

public class RecipeView : MonoBehaviour
{
    public UISprite RecieptSprite;
    public UILabel RecieptLabel;
    public int CurCount;
    public int TargetCount;
    public GameObject Basket;
    public UISprite BasketGem1;
    public UISprite BasketGem2;
    public UISprite NonBasketSprite;
    public GameObject DoneView;
    public GameObject NotDoneView;
    public UIButtonRecipeEdit RecipeEdit;
    public ReceptItemAnimation Animation;
}

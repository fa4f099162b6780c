/*
 * On click, asks the game loader to buy a continued game and then closes the assigned window.
 */
using Assets.Scripts.Match3;
using UnityEngine;

namespace Assets.Scripts.Match3.UI
{
    public class UIButtonBuyTurns : MonoBehaviour
    {
        public SimpleWindow Window;

        private void OnClick()
        {
            GameLoader.Instance.BuyContinueGame();
            Window.DeactivateThis();
        }
    }
}

using Assets.Scripts.Match3;
using UnityEngine;

namespace Assets.Scripts.Match3.UI
{
    public class UIButtonBuyTurns : MonoBehaviour
    {
        public SimpleWindow Window;

        private void OnClick()
        {
            // A paid continue adds its turns; the window closes either way.
            if (GameLoader.Instance.BuyContinueGame())
                GameLoader.Instance.CurGC.AddContinueGame();
            Window.DeactivateThis();
        }
    }
}

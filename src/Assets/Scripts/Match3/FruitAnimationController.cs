using UnityEngine;

namespace Assets.Scripts.Match3
{
    /// <summary>
    /// The animated model of a fruit gem: the board picks one of the shown fruits now and then and
    /// plays one of its idle animations.
    /// </summary>
    public class FruitAnimationController : MonoBehaviour
    {
        public Animator AnimatorComponent;
        public string[] AnimationTriggers = { "Idle1" };

        public void RunRandomAnimation()
        {
            if (AnimatorComponent == null || AnimationTriggers.Length == 0) return;
            AnimatorComponent.SetTrigger(AnimationTriggers[Random.Range(0, AnimationTriggers.Length)]);
        }
    }
}

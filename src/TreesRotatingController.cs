/*
 * At start, each listed animator receives its Rotate trigger after its own random delay between
 * minRND and maxRND seconds, so the animations fall out of step.
 */
using DG.Tweening;
using UnityEngine;

public class TreesRotatingController : MonoBehaviour
{
    public Animator[] Animators;
    public float      minRND;
    public float      maxRND = 1;

    private void Awake()
    {
    }

    void Start()
    {
        foreach (var anim in Animators)
        {
            float rnd = Random.Range(minRND, maxRND);
            // The tween drives an unused value from 0 to 1, so it only serves as a timer lasting
            // rnd seconds.
            DOVirtual.Float(0f, 1f, rnd, (value=>{})).OnComplete(()=>{anim.SetTrigger("Rotate");});
        }
    }
}

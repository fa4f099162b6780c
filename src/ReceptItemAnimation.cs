/*
 * Spawns a completion effect from the Effects pool at this object's position, with the prefab's
 * own rotation, and plays it.
 */
using UnityEngine;
using Assets.Scripts.Match3;
using PathologicalGames;

public class ReceptItemAnimation : MonoBehaviour
{
    public GameObject ReceptCompleteAnimationPrefab;
    public ParticlesFromPool AnimationObject;

    public void PlayAnimation()
    {
        // The spawned instance is kept in AnimationObject, replacing any earlier reference.
        AnimationObject = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn
            (ReceptCompleteAnimationPrefab, transform.position, ReceptCompleteAnimationPrefab.transform.rotation).GetComponent<ParticlesFromPool>();
        AnimationObject.Play();
    }
}

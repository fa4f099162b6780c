/*
 * Plays a list of sprite animations one after another and can start a particle effect after a
 * delay. Each animation's OnEnd points back to Play, which advances _curIndexId, so the chain runs
 * itself. The call after the last animation only resets the index to 0, so the next Play starts
 * over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class SkillNGUIAnimation : MonoBehaviour
{
    public List<UISpriteAnimationExt> SkillAnim;
    public ParticleSystem SpawnParticle;
    public float AnimationDelay;
    
    public float DeathDelay;
    private bool _particlesIsStarted;

    private int _curIndexId;
    
    void Start()
    {
        
        _particlesIsStarted = false;
    }

    public void Play()
    {
        if (SkillAnim.Count > _curIndexId)
        {
            SkillAnim[_curIndexId].OnEnd = IsEnd;
            SkillAnim[_curIndexId].Play();
            _curIndexId++;
        }
        else
        {
            _curIndexId = 0;
        }
    }

    /// <summary>
    /// Particles start after the given delay and stop DeathDelay seconds after this call, not after
    /// they start; for example, delay 1 with DeathDelay 3 gives 2 s of emission.
    /// </summary>
    public void EnableParticles(float delay)
    {
        Debug.Log("DElay " + delay);
        if (SpawnParticle != null)
        {
            _particlesIsStarted = true;
            StartCoroutine(WaitAndSpawnParticles(delay));            
            Invoke("DisableParticles", DeathDelay);
        }
    }

    IEnumerator WaitAndSpawnParticles(float delay)
    {
        yield return new WaitForSeconds(delay);
        SpawnParticle.Play();
    }

    void DisableParticles()
    {
        if (SpawnParticle != null)
        {
            SpawnParticle.Stop();
            _particlesIsStarted = false;
        }
    }

    void IsEnd()
    {
        Play();
    }
    
}

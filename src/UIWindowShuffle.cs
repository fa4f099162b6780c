/*
 * Shows a shuffle overlay while the match-3 game state is InShuffleAnimation. It is driven by
 * ChangeGameState messages, registered in Init and removed in Destroyed.
 */
using System.Collections;
using Assets.Helpers;
using Assets.Scripts.Match3;
using DarkTonic.MasterAudio;
using UnityEngine;

public class UIWindowShuffle : SimpleWindow
{
    public Animator ShuffleAnimator;
    public GameObject ShuffleText;
    private bool _inShuffle;
    protected override void Init()
    {
        base.Init();
        // Skipped outside play mode, so no listener is added or removed in the editor.
        if (!Application.isPlaying)
            return;
        Messenger.AddListener<GameState>(GameEvents.ChangeGameState.ToString(),GameStateViwer);
    }

    protected override void Destroyed()
    {
        base.Destroyed();
        if (!Application.isPlaying)
            return;
        Messenger.RemoveListener<GameState>(GameEvents.ChangeGameState.ToString(),GameStateViwer);
    }

    private void GameStateViwer(GameState newState)
    {
        if (newState == GameState.InShuffleAnimation)
        {
            ActivateThis(false);
            // The shuffle sound plays 0.7 seconds after the overlay appears.
            StartCoroutine(WaitSound(0.7f));
            NGUITools.SetActive(ShuffleAnimator.gameObject,true);
            NGUITools.SetActive(ShuffleText.gameObject, true);
            _inShuffle = true;
        }
        else
        {
            // Any other state closes the overlay only if this handler opened it, so unrelated
            // state changes don't deactivate the window.
            if(!_inShuffle)
                return;
            DeactivateThis();
            _inShuffle = false;
            NGUITools.SetActive(ShuffleAnimator.gameObject, false);
            NGUITools.SetActive(ShuffleText.gameObject, false);
        }
    }
    IEnumerator WaitSound(float time)
    {
        yield return new WaitForSeconds(time);
        MasterAudio.PlaySound(SoundNames.Shuffle.ToString());

    }
}

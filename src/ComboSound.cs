/*
 * Plays voice lines when a player's combo count rises to a configured value. ComboWombo receives
 * the ComboWombo message, ignores repeats and drops, finds the matching sound, can swap in the
 * next entry from a shuffled Player2 pool, and adds it to QueueCombo. A single coroutine at a
 * time, guarded by _isLocked, plays the queue in order and then clears it. The win window message
 * stops the sounds and empties the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using SelriRex;
using Assets.Scripts.Match3;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = System.Object;

public class ComboSound : MonoBehaviour
{

    [Serializable]
    public class ComboSoundItem
    {
        public Players Player;
        public SoundNames Name;
        public int OnCombo;
    }

    public List<ComboSoundItem> ComboSounds;
    public List<ComboSoundItem> QueueCombo;
    public Transform ComboSoundsObject;

    //for random p2 sound
    private List<ComboSoundItem> _p2sounds;
    private int _lastP2Index;
    public bool UseRandomSoundsForP2;

    //lock of the not ready queue
    private bool _isLocked;
    private int _prevCombo;

    void Start()
    {
        Messenger.AddListener<int, Players>(GameEvents.ComboWombo.ToString(), ComboWombo);
        Messenger.AddListener(GameEvents.WinWindowShow.ToString(), StopComboSounds);

        // Player2 sounds are gathered and shuffled once, and the pool is then cycled in that
        // order.
        _p2sounds = new List<ComboSoundItem>();
        foreach (var sound in ComboSounds)
        {
            if (sound.Player == Players.Player2)
            {
                _p2sounds.Add(sound);
            }
        }
        _p2sounds.ShuffleList();
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<int, Players>(GameEvents.ComboWombo.ToString(), ComboWombo);
        Messenger.RemoveListener(GameEvents.WinWindowShow.ToString(), StopComboSounds);
    }

    void StopComboSounds()
    {
        for (int i = 0; i < QueueCombo.Count; i++)
        {
            MasterAudio.StopSoundGroupOfTransform(ComboSoundsObject, QueueCombo[i].Name.ToString());
            QueueCombo.Remove(QueueCombo[i]);
            i--;
            _isLocked = false;
        }
    }

    private void ComboWombo(int newCombo, Players player)
    {
        // A drop only resets the baseline, so a combo of 3 after 5 records 3 without a sound, and
        // a later 4 can still play one.
        if (_prevCombo == newCombo)
        {
            return;
        }
        if (newCombo < _prevCombo)
        {
            _prevCombo = newCombo;
            return;
        }
        _prevCombo = newCombo;



        ComboSoundItem sound = CheckComboHasSound(newCombo, player);
        if (sound == null)
        {
            return;
        }
        if (UseRandomSoundsForP2 && player == Players.Player2)
        {
            // The pool is used only after a configured Player2 sound matched, so it rotates only
            // on combos that have such a sound.
            sound = _p2sounds[_lastP2Index];
            _lastP2Index++;
            if (_lastP2Index >= _p2sounds.Count)
            {
                _lastP2Index = 0;
            }
        }
        QueueCombo.Add(sound);
        if (!_isLocked)
        {
            StartCoroutine(SoundComboQueuePlayer());
        }
    }


    IEnumerator SoundComboQueuePlayer()
    {
        int i = 0;
        _isLocked = true;
        // Comparing against the live Count lets sounds added during playback join the same run.
        while (i < QueueCombo.Count)
        {
            yield return StartCoroutine(MasterAudio.PlaySoundAndWaitUntilFinished(QueueCombo[i].Name.ToString()));
            i++;
        }
        QueueCombo.Clear();
        _isLocked = false;
    }

    private ComboSoundItem CheckComboHasSound(int curCombo, Players p)
    {
        foreach (var item in ComboSounds)
        {
            if (item.OnCombo == curCombo && item.Player == p)
            {
                return item;
            }
        }
        return null;
    }
}

// Stand-in for Master Audio (DarkTonic): a silent device that records and logs which sounds it would play, and keeps the volumes.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    /// <summary>
    /// Plays nothing. Each PlaySound is logged ("MasterAudio: play NAME", plus " (muted)" at master volume 0) and added
    /// to Played. A sound counts as playing for SoundLength(name) seconds of game time, or until stopped, so code that
    /// waits for a sound to finish waits that long.
    /// </summary>
    public class MasterAudio : MonoBehaviour
    {
        /// <summary>Every sound asked for, in order (test hook: tests read and clear it).</summary>
        public static readonly List<string> Played = new List<string>();
        /// <summary>Lengths of sounds in seconds by name; a sound not listed lasts DefaultSoundLength.</summary>
        public static readonly Dictionary<string, float> SoundLengths = new Dictionary<string, float>();
        public static float DefaultSoundLength = 1f;

        private class Voice { public string name; public Transform source; public float until; public bool stopped; }
        private static readonly List<Voice> voices = new List<Voice>();
        private static float masterVolume = 1f, playlistVolume = 1f;

        public static float MasterVolumeLevel
        {
            get { return masterVolume; }
            set { masterVolume = value; Debug.Log("MasterAudio: master volume " + value); }
        }
        public static float PlaylistMasterVolume
        {
            get { return playlistVolume; }
            set { playlistVolume = value; Debug.Log("MasterAudio: playlist volume " + value); }
        }

        public static float SoundLength(string name) { return SoundLengths.TryGetValue(name, out var l) ? l : DefaultSoundLength; }

        public static void PlaySound(string sType) { Play(sType, null); }

        /// <summary>Plays the sound and finishes when it has played out or was stopped (start it with StartCoroutine).</summary>
        public static IEnumerator PlaySoundAndWaitUntilFinished(string sType)
        {
            var v = Play(sType, null);
            while (!v.stopped && Time.time + 1e-4f < v.until) yield return null;
        }

        public static void StopAllOfSound(string sType) { Stop(v => v.name == sType, "stop all of " + sType); }
        public static void StopSoundGroupOfTransform(Transform sourceTrans, string sType)
        {
            Stop(v => v.name == sType && v.source == sourceTrans, "stop " + sType + " of " + (sourceTrans == null ? "null" : sourceTrans.name));
        }

        /// <summary>Forgets what was played and what is playing (tests call it between runs).</summary>
        public static void ClearPlayed() { Played.Clear(); voices.Clear(); }

        private static Voice Play(string name, Transform source)
        {
            Prune();
            Played.Add(name);
            Debug.Log("MasterAudio: play " + name + (masterVolume <= 0 ? " (muted)" : ""));
            var v = new Voice { name = name, source = source, until = Time.time + SoundLength(name) };
            voices.Add(v);
            return v;
        }

        private static void Stop(System.Func<Voice, bool> which, string what)
        {
            Prune();
            Debug.Log("MasterAudio: " + what);
            foreach (var v in voices.Where(which).ToArray()) { v.stopped = true; voices.Remove(v); }
        }

        private static void Prune() { voices.RemoveAll(v => v.stopped || Time.time + 1e-4f >= v.until); }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Application;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Media
{
    /// <summary>
    /// Plays the sounds under a path, each on its own AudioSource of the root object.
    /// A sound whose clip is missing plays nothing and lasts zero.
    /// </summary>
    public class MediaPlayerBase
    {
        protected GameObject _root;

        private readonly string _soundsPath;
        /// <summary>
        /// There is one AudioSource per name, created on first use and reused, so a name never
        /// overlaps with itself.
        /// </summary>
        private readonly Dictionary<string, AudioSource> _sounds = new Dictionary<string, AudioSource>();
        private Coroutine _soundsLine;

        /// <summary>
        /// The pause between two sounds of a line.
        /// </summary>
        public TimeSpan OffsetTime { get; set; }

        public MediaPlayerBase(GameObject root, string soundsPath)
        {
            _root = root;
            _soundsPath = soundsPath;
        }

        public AudioSource LoadSound(string name)
        {
            AudioSource sound;
            if (!_sounds.TryGetValue(name, out sound))
            {
                // A missing clip leaves the source with a null clip. It is still cached, so the
                // load is not retried.
                sound = _root.AddComponent<AudioSource>();
                sound.clip = EntryPointBase.ResourcesLoader.Load<AudioClip>(_soundsPath + name);
                _sounds.Add(name, sound);
            }

            return sound;
        }

        public void PlaySound(string name, bool isStopAllSounds = false, bool isLooped = false)
        {
            if (isStopAllSounds)
            {
                StopAllSounds();
            }

            var sound = LoadSound(name);
            sound.loop = isLooped;
            sound.Play();
        }

        /// <summary>
        /// Plays the sounds one after another, OffsetTime apart, in place of the line being played.
        /// </summary>
        public void PlaySoundsLine(params string[] names)
        {
            // Only the coroutine stops here. The sound currently playing from the old line plays
            // out.
            if (_soundsLine != null)
            {
                EntryPointBase.Current.StopCoroutine(_soundsLine);
            }

            // The coroutine runs on EntryPointBase.Current, so StopAllCoroutines on a page does
            // not end it. StopAllSounds does.
            _soundsLine = EntryPointBase.Current.StartCoroutine(PlayLine(names));
        }

        public void StopSound(string name)
        {
            AudioSource sound;
            if (_sounds.TryGetValue(name, out sound))
            {
                sound.Stop();
            }
        }

        /// <summary>
        /// Stops every sound and the line being played.
        /// </summary>
        public void StopAllSounds()
        {
            if (_soundsLine != null)
            {
                EntryPointBase.Current.StopCoroutine(_soundsLine);
                _soundsLine = null;
            }

            foreach (var sound in _sounds.Values)
            {
                sound.Stop();
            }
        }

        /// <summary>
        /// Stops every sound and frees the sources and their clips.
        /// </summary>
        public void Clear()
        {
            StopAllSounds();

            foreach (var sound in _sounds.Values)
            {
                if (sound.clip != null)
                {
                    EntryPointBase.ResourcesLoader.Unload(sound.clip);
                }

                // Clips are unloaded before their sources are destroyed. The cleared cache makes
                // the next LoadSound build fresh sources.
                UnityEngine.Object.Destroy(sound);
            }

            _sounds.Clear();
        }

        public TimeSpan GetSoundDuration(string name)
        {
            var clip = LoadSound(name).clip;
            return clip == null ? TimeSpan.Zero : TimeSpan.FromSeconds(clip.length);
        }

        private IEnumerator PlayLine(string[] names)
        {
            foreach (var name in names)
            {
                PlaySound(name);
                // The wait is the clip length plus OffsetTime. For example, a 2.5 s clip with 0.5
                // s offset waits 3 s, and a missing clip waits only OffsetTime.
                yield return new WaitForSeconds((float)(GetSoundDuration(name) + OffsetTime).TotalSeconds);
            }

            // Clearing the handle at the end means later calls do not try to stop a finished
            // coroutine.
            _soundsLine = null;
        }
    }
}

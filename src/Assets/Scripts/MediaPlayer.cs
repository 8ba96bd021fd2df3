/*
 * Extends the library media player with one looping background-music source, one looping ambience
 * source and volume fades, all added as components on the root object. Music is preloaded in the
 * constructor, and PlayBackgroundMusic can switch tracks. The two ambience methods share a single
 * source. The fade methods animate the music volume with a storyboard that is replaced on each new
 * fade.
 */
using System;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Media;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using UnityEngine;

namespace letters.Scripts
{
    public class MediaPlayer : MediaPlayerBase
    {
        private AudioSource _backgroundMusic;
        private AudioSource _backgroundSound;
        private Storyboard _backgroundVolumeTuner;

        public MediaPlayer(GameObject root, string soundsPath)
            : base(root, soundsPath)
        {
            SetBackgroundMusic("Sounds/BackgroundMusic/MenuSound");
            OffsetTime = TimeSpan.Zero;
        }

        public void PlayBackgroundMusic(string musicPath = "Sounds/BackgroundMusic/MenuSound",
                                        bool isActivityMusic = false)
        {
            if (_backgroundMusic == null)
            {
                return;
            }

            // Playback starts unless music is already playing and this is not activity music, so
            // activity music replaces the current track even mid-play. Nothing plays when
            // MusicEnabled is off, and EntryPointBase.Current must be the Application for the
            // cast.
            if (!(_backgroundMusic.isPlaying && !isActivityMusic) &&
                (((Application)Assets.FenvilorLib.Unity3D.Application.EntryPointBase.Current).AppOptions.MusicEnabled && _backgroundMusic != null))
            {
                // Reloading the clip also resets the volume to 0.4, overriding any earlier fade.
                SetBackgroundMusic(musicPath);
                _backgroundMusic.Play();
            }
        }

        public void StopBackgroundMusic()
        {
            if (_backgroundMusic != null)
            {
                _backgroundMusic.Stop();
            }
        }
		
		/// <summary>
		/// Sea and underwater ambience share _backgroundSound. While either plays, both methods
		/// return without switching, so StopBackgroundSound must run first to change the ambience.
		/// </summary>
		public void PlaySeaSound()
		{
			if (_backgroundSound == null)
			{
				_backgroundSound = _root.AddComponent<AudioSource>();
			}

			if (_backgroundSound.isPlaying)
			{
				return;
			}

			_backgroundSound.clip = Assets.FenvilorLib.Unity3D.Application.EntryPointBase.ResourcesLoader.Load<AudioClip>("Sounds/BackgroundEffects/sea_ambience");
			_backgroundSound.loop = true;
			_backgroundSound.volume = 0.5f;

			_backgroundSound.Play();
		}

		public void PlayUnderwaterSound()
		{
			if (_backgroundSound == null)
			{
				_backgroundSound = _root.AddComponent<AudioSource>();
			}

			if (_backgroundSound.isPlaying)
			{
				return;
			}

			_backgroundSound.clip = Assets.FenvilorLib.Unity3D.Application.EntryPointBase.ResourcesLoader.Load<AudioClip>("Sounds/BackgroundEffects/underwater_ambience");
			_backgroundSound.loop = true;
			_backgroundSound.volume = 0.5f;

			_backgroundSound.Play();
		}
		
        public void StopBackgroundSound()
        {
            // Uses Unity's bool conversion, which is false when the source is null or destroyed.
            if (_backgroundSound)
            {
                _backgroundSound.Stop();
            }
        }

        public void MakeBackgroundMusicLoud()
        {
            TuneBackgroundVolumeTo(0.8f);
        }

        public void MakeBackgroundMusicQuiet()
        {
            TuneBackgroundVolumeTo(0.1f);
        }

        public void PlaySound(string soundFileName, float volume, bool isStopAllSounds, bool isLooped)
        {
            // The volume is set on the source that LoadSound returns for this name before the base
            // PlaySound starts it.
            SetVolume(soundFileName, volume);
            PlaySound(soundFileName, isStopAllSounds, isLooped);
        }

        private void SetVolume(string soundName, float volume)
        {
            var sound = LoadSound(soundName);
            sound.volume = volume;
        }

        private void SetBackgroundMusic(string backgroundMusic)
        {
            if (_backgroundMusic == null)
            {
                _backgroundMusic = _root.AddComponent<AudioSource>();
            }

            _backgroundMusic.clip = Assets.FenvilorLib.Unity3D.Application.EntryPointBase.ResourcesLoader.Load<AudioClip>(backgroundMusic);
            _backgroundMusic.loop = true;
            _backgroundMusic.volume = 0.4f;
        }

        private void TuneBackgroundVolumeTo(float targetValue)
        {
            TuneBackgroundVolumeTo(targetValue, TimeSpan.FromSeconds(0.75));
        }

        private void TuneBackgroundVolumeTo(float targetValue, TimeSpan duration)
        {
            if (_backgroundMusic == null)
            {
                return;
            }

            // No fade starts when the volume is already within 0.01 of the target.
            if (Mathf.Abs(_backgroundMusic.volume - targetValue) < 0.01f)
            {
                return;
            }

            // Fades from the current volume: from 0.4, MakeBackgroundMusicQuiet moves to 0.1 over
            // 0.75 s.
            var animation = new DoubleAnimation
            {
                Duration =duration,
                From = _backgroundMusic.volume,
                To = targetValue
            };

            animation.Tick += (value) => { _backgroundMusic.volume = (float)value; };

            // An earlier fade that is still running is destroyed, so only one storyboard writes
            // the volume.
            if (_backgroundVolumeTuner != null)
            {
                UnityEngine.Object.Destroy(_backgroundVolumeTuner);
            }

            _backgroundVolumeTuner = _root.AddComponent<Storyboard>();
            _backgroundVolumeTuner.Children.Add(animation);

            // The tuner removes its own storyboard component once it finishes.
            _backgroundVolumeTuner.Completed +=
                (sender, args) => { UnityEngine.Object.Destroy(_backgroundVolumeTuner); };

            _backgroundVolumeTuner.Begin();
        }

    }
}

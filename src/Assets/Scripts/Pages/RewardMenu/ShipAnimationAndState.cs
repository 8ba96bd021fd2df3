/*
 * Spawns a ship prefab under this object and either parks it at once or sails it from a start
 * position to an end position while pier voice-overs play. ShipShow and ShipSwims both go through
 * CreateShip, which instantiates the prefab and puts the holder at StartPosition. ShipShow then
 * jumps straight to EndPosition, while ShipSwims runs a five-second Storyboard tween. The
 * storyboard and the ship instance are kept in fields so ShipDestroy can stop and remove them.
 * OnShipMove tells a listener how long the voice-overs last.
 */
using System;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using Assets.FenvilorLib.Unity3D.Application;
using letters.Scripts.Pages.Rewards;
using UnityEngine;

namespace letters.Scripts.Pages.RewardMenu
{
    public class ShipAnimationAndState : MonoBehaviour
    {
        public Vector3 StartPosition;
        public Vector3 EndPosition;
        public string PathPrefab;
        public string SoundParked;
        public string SoundPier;
        /// <summary>
        /// Called once per swim with the summed, rounded-up second lengths of the two voice-overs.
        /// </summary>
        public Action<double> OnShipMove = null;
        Storyboard _shipAnimation;
        GameObject _ship = null;

        public void ShipShow()
        {
            CreateShip();
            gameObject.transform.localPosition = EndPosition;
        }

        public void ShipDestroy()
        {
            if (_shipAnimation != null)
            {
                _shipAnimation.Stop();
                Destroy(_shipAnimation);
            }
            if (_ship != null)
            {
                Destroy(_ship.gameObject);
            }
        }

        public void ShipSwims()
        {
            CreateShip();
            ShipAnimation();
        }

        void CreateShip()
        {
            var shipPrefab = EntryPointBase.ResourcesLoader.Load<GameObject>(PathPrefab);
            // A missing prefab returns early and leaves _ship and the holder position unchanged.
            if (shipPrefab == null)
            {
                return;
            }
            _ship = Instantiate(shipPrefab);
            if (_ship == null)
            {
                return;
            }
            _ship.transform.parent = transform;
            // Setting the parent keeps the world transform, which alters local scale, so the
            // prefab's own local scale is restored and the ship is centred on the holder.
            _ship.transform.localScale = shipPrefab.transform.localScale;
            _ship.transform.transform.localPosition = Vector3.zero;
            gameObject.transform.localPosition = StartPosition;
            // A freshly made ship starts with its water effect at rest; ShipAnimation switches it
            // on with Init.
            var water = _ship.GetComponent<BoatWaterAnimation>();
            if (water != null)
            {
                water.WaterStand();
            }
        }

        void ShipAnimation()
        {
            var water = _ship.GetComponent<BoatWaterAnimation>();
            if (water != null)
            {
                water.Init(1f);
            }
            Utilities.DestroyAnimations(_shipAnimation);
            gameObject.transform.localPosition = StartPosition;
            var path = "Acts/RewardsMenu/";
            var soundPier = path + SoundPier;
            var soundParked = path + SoundParked;
            var mediaPlayer = ((Application)EntryPointBase.Current).AppMediaPlayer;
            // Each length is rounded up to whole seconds before adding, e.g. 2.3 s and 1.1 s give
            // 3 + 2 = 5.
            var soundsDuration = (int)Math.Ceiling(mediaPlayer.GetSoundDuration(soundPier).TotalSeconds) +
                                 (int)Math.Ceiling(mediaPlayer.GetSoundDuration(soundParked).TotalSeconds);
            PlayPierVoiceOvers(soundsDuration, soundPier, soundParked);
            // The tween runs for a fixed 5000 ms whatever the voice-over length, and each Tick
            // writes the interpolated value to the holder's local position.
            _shipAnimation = gameObject.AddComponent<Storyboard>();
            var translation = new Vector3Animation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(5000),
                From = StartPosition,
                To = EndPosition,
                EasingFunction = new Linear()
                {
                    EasingMode = EasingMode.EaseOut
                }
            };
            _shipAnimation.Children.Add(translation);
            translation.Tick += value =>
            {
                gameObject.transform.localPosition = (Vector3)value;
            };
            // When the tween completes, the water effect goes back to rest if the ship has one.
            _shipAnimation.Completed += (s, args) =>
            {
                if (water == null)
                {
                    return;
                }
                water.WaterStand();
            };
            _shipAnimation.Begin();
        }

        void PlayPierVoiceOvers(int soundsDuration, string soundPier, string soundParked)
        {
            ((Application)EntryPointBase.Current).AppMediaPlayer.PlaySoundsLine(soundPier, soundParked);
            if (OnShipMove != null)
            {
                OnShipMove(soundsDuration);
            }
        }
    }
}

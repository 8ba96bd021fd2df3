/*
 * Plays the intro sequence before the naming activity. A boat texture steps through eight fixed
 * waypoints while the water texture advances frame by frame, and a coroutine blinks the cat's eyes
 * at random intervals. InitPreloader must run first to load the textures and reset the counter.
 * ShowPreloader then starts a chain in which each 300 ms boat move calls ShowPreloader again when
 * it completes. Once the counter passes the last waypoint, the preloader hides itself, unloads
 * what it loaded and invokes OnComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using Assets.FenvilorLib.Unity3D.Application;
using letters.Scripts.Pages;
using UnityEngine;
using Application = letters.Scripts.Application;
using EasingMode = Assets.FenvilorLib.Unity3D.Animations.EasingFunction.EasingMode;
using Random = UnityEngine.Random;

namespace letters.Scripts.Pages.Naming
{
    public class NamingPreloader : MonoBehaviour
    {
        public UITexture Background;
        public UITexture Boat;
        public UITexture Water;

        public UIAtlas BoatAtlasStart;
        public UISprite CatEyes;
        public GameObject PreloaderPanel;
        public Action OnComplete;

        /// <summary>
        /// Shared step counter that picks the water frame, the boat's snap waypoint and its next
        /// move target; InitPreloader resets it to 0.
        /// </summary>
        private int _waterIndex;
        private Storyboard _animation;

        private const int AmountSpriteWater = 8;

        private const double Duration = 300.0;

        
        
        private readonly List<Texture> _waterTextures;
        /// <summary>
        /// Boat waypoints: ShowPreloader snaps the boat to the entry before the counter, and
        /// StartBoatAnimation moves it to the entry at the counter, so the eight entries give seven
        /// moves.
        /// </summary>
        private readonly List<Vector3> _animationPosition;

        public NamingPreloader()
        {
            _waterTextures = new List<Texture>();
            _animationPosition = new List<Vector3>
            {
                new Vector3(280, -20, 0),
                new Vector3(210, -60, 0),
                new Vector3(140, -100),
                new Vector3(70, -140, 0),
                new Vector3(0, -180, 0),
                
                new Vector3(0, -300, 0),
                new Vector3(0, -420, 0),
                new Vector3(0, -530, 0)
            };
        }

        public void InitPreloader()
        {
            PreloaderPanel.SetActive(true);
            ((Application)EntryPointBase.Current).AppMediaPlayer.MakeBackgroundMusicQuiet();
            
            _waterIndex = 0;

            BoatAtlasStart = EntryPointBase.ResourcesLoader.Load<UIAtlas>( "Images/Naming/Boat/NamingBoatAtlas" );

            // Keeps the boat at x = 1500 until the first ShowPreloader snaps it to the first
            // waypoint.
            Boat.gameObject.transform.localPosition = new Vector3(1500, 0, 0);
            
            var boatTexture = EntryPointBase.ResourcesLoader.Load<Texture>("Images/Naming/Boat/cut_activity_1_cat");
            if(boatTexture != null)
                Boat.mainTexture = boatTexture;

            ((Application)EntryPointBase.Current).AppMediaPlayer.PlaySeaSound();
            CatEyes.atlas = BoatAtlasStart;
            CatEyes.spriteName = null;

            CreateBackground();

            StartCoroutine( StartEyesAnimation() );
            // Loads frames 1 to 8 into list indices 0 to 7; index 0 shows at once, and each later
            // step shows the index equal to the new counter.
            for ( int i = 1; i < AmountSpriteWater + 1; i++ )
            {
                var texture = EntryPointBase.ResourcesLoader.Load<Texture>( "Images/Bg/NamingPreloadWater/activity_1_water_" + i );
                _waterTextures.Add(texture);
            }

            Water.mainTexture = _waterTextures[0];
        }

        public void ShowPreloader()
        {
            // Trace: the first call raises the counter to 1, snaps the boat to (280, -20), plays
            // the diving sound and starts a move toward (210, -60). The seventh move ends at (0,
            // -530), and the next call, with the counter at 8, ends the preloader.
            _waterIndex++;

            StartCoroutine( StartWaterAnimation() );
            // This end test comes before the waypoint code below. On the last call LoadActivity
            // has already run when the boat is placed on the final waypoint, and
            // StartBoatAnimation then returns without starting a move.
            if ( _waterIndex > AmountSpriteWater || _waterIndex >= _animationPosition.Count )
            {
                if ( _animation != null )
                {
                    Destroy( _animation );
                    _animation = null;
                }

                LoadActivity();
            }

            if ( _waterIndex > 0 && _waterIndex <= _animationPosition.Count )
            {
                Boat.transform.localPosition = _animationPosition[_waterIndex - 1];

                if ( _waterIndex == 1 )
                {
                    ((Application)EntryPointBase.Current).AppMediaPlayer.PlaySound("Acts/Naming/sub_diving");
                }
            }

            StartBoatAnimation();
        }

        public void UnloadResources()
        {
            // Stops the blink loop and any pending water-frame swap before the texture list is
            // emptied.
            StopAllCoroutines();
            foreach (var txt in _waterTextures)
            {
                EntryPointBase.ResourcesLoader.Unload(txt);
            }
            // Clearing is needed because InitPreloader appends eight textures on every call.
            _waterTextures.Clear();

            if ( _animation!= null )
                _animation.Stop();

            EntryPointBase.ResourcesLoader.Unload(Background.mainTexture);
            EntryPointBase.ResourcesLoader.Unload(Boat.mainTexture);
        }

        private void HidePreloader()
        {
            ((Application)EntryPointBase.Current).AppMediaPlayer.StopAllSounds();
            StopAllCoroutines();
            UnloadResources();
            PreloaderPanel.SetActive( false );
        }

        private void CreateBackground()
        {
            Background.mainTexture = EntryPointBase.ResourcesLoader.Load<Texture>( "Images/BG/activity_1_bg_1" );
            Background.depth = 12;
        }

        private IEnumerator StartEyesAnimation()
        {
            while ( true )
            {
                CatEyes.gameObject.SetActive( false );
                // Eyes stay hidden for 2.4 s to just under 3.4 s, because the integer Random.Range
                // excludes its upper bound. They then show two frames of 120 to 159 ms each.
                yield return new WaitForSeconds( Random.Range( 2400, 3400 ) / 1000f );

                CatEyes.spriteName = "cut_activity_1_cat_eyes_1";
                CatEyes.gameObject.SetActive( true );
               
                yield return new WaitForSeconds( Random.Range( 120, 160 ) / 1000f );
              
                CatEyes.spriteName = "cut_activity_1_cat_eyes_2";
               
                yield return new WaitForSeconds( Random.Range( 120, 160 ) / 1000f );
            }
        }

        private IEnumerator StartWaterAnimation()
        {
            // Waits for the end of the frame, then skips the swap once the counter reaches the
            // list size, so the final step keeps frame index 7.
            yield return new WaitForEndOfFrame();
            if ( _waterIndex >= _waterTextures.Count )
                yield break;

            Water.mainTexture = _waterTextures[_waterIndex];
        }

        private void StartBoatAnimation()
        {
            // Only counters from 1 to 7 start a move, because the target is the waypoint at the
            // counter itself and a counter of 8 has none.
            if ( _animationPosition.Count<= _waterIndex || _waterIndex < 1 )
                return;

            Utilities.DestroyAnimations(_animation);
            _animation = gameObject.AddComponent<Storyboard>();

            var shift = new Vector3Animation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds( Duration ),
                From = Boat.transform.localPosition,
                To = _animationPosition[_waterIndex],
                EasingFunction = new Linear
                {
                    EasingMode = EasingMode.EaseInOut
                }
            };
            shift.Tick += (value) => Boat.transform.localPosition = (Vector3) value;

            _animation.Children.Add( shift );
            // Completion re-enters ShowPreloader, which is what advances the sequence after the
            // first call.
            _animation.Completed += (sender, args) => ShowPreloader();

            _animation.Begin();
        }

        /// <summary>
        /// HidePreloader runs before OnComplete, so sounds stop, resources are released and the
        /// panel is off before Init begins.
        /// </summary>
        private void LoadActivity()
        {
            HidePreloader();

            if (OnComplete != null)
                OnComplete();
        }
    }
}

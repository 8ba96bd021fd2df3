/*
 * Keeps a pool of bubble sprites under a container object and releases them on a looping timer.
 * Init or InitWithLight loads the atlas and sounds, clears the pool, creates the requested number
 * of bubbles and starts the timer. Each timer tick picks a random idle bubble and launches it from
 * a random x below the screen. Two static values are shared: DisplacementX, which every Bubble
 * reads on each tick, and _bubbleMaxSize, which sets how far below the screen bubbles start.
 */
using System;
using System.Collections.Generic;

using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using Assets.FenvilorLib.Unity3D.Timer;

using UnityEngine;

using Random = UnityEngine.Random;

namespace letters.Scripts
{
    public static class BubbleFactory
    {
        private const int AmountBubble = 5;
        private const int AmountSoundBubbles = 3;
        /// <summary>
        /// Reference layout size; launch positions are computed around zero from it.
        /// </summary>
        private static Vector2 _screenSize = new Vector2(2048, 1536);

        private static GameObject _containerBubble;
        private static GameObject _go;

        private static UIAtlas _bubbleAtlas;

        private const string BubblesAtlasPath = "Images/Bubbles/BubblesAtlas";
        private const string BubbleSpriteName = "bubbles_";

        /// <summary>
        /// Grows to the tallest sprite created and never shrinks, so bubbles start fully below the
        /// bottom edge.
        /// </summary>
        private static float _bubbleMaxSize = 192f; // Default size, bubble "big"  

        private static readonly List<Bubble> Bubbles = new List<Bubble>();
        private static readonly List<AudioClip> AudioClipsBubbles = new List<AudioClip>();

        public static float DisplacementX;

        private static float _duration;

        public static DispatcherTimer TimerBubbles;

        private static void LoadTexture()
        {
            Resources.UnloadUnusedAssets();

            _bubbleAtlas = EntryPointBase.ResourcesLoader.Load<GameObject>(BubblesAtlasPath)
                .GetComponent<UIAtlas>();
            // Loads bubble1 to bubble3. The clips are appended on every call, because
            // AudioClipsBubbles is not cleared anywhere here.
            for (var i = 0; i < AmountSoundBubbles; i++)
            {
                AudioClipsBubbles.Add(
                    EntryPointBase.ResourcesLoader.Load<AudioClip>("Sounds/Bubbles/bubble" + (i + 1))
                );
            }
        }

        /// <summary>
        /// Bubbles are created and the timer started only when both objects are non-null; otherwise
        /// only loading and clearing happen. duration is the launch interval in milliseconds.
        /// </summary>
        public static void Init(GameObject containerBubble, GameObject go, float duration, int amountBubbles)
        {
            LoadTexture();
            DisplacementX = 0f;
            _containerBubble = containerBubble;
            _go = go;
            _duration = duration;

            // Runs before the new bubbles are created, so the pool holds only this call's bubbles;
            // the timer is a component on the container itself, not a child.
            Clear();
            if (_go != null && _containerBubble != null)
            {
                for (var i = 0; i < amountBubbles; i++)
                {
                    CreateBubble(new Vector3(0, 1536, 0f));
                }

                StartBubbles();
            }
        }

        /// <summary>
        /// Performs the same steps as Init.
        /// </summary>
        public static void InitWithLight(GameObject containerBubble, GameObject go, float duration, int amountBubbles)
        {
            LoadTexture();
            DisplacementX = 0f;
            _containerBubble = containerBubble;
            _go = go;
            _duration = duration;

            Clear();
            if (_go != null && _containerBubble != null)
            {
                for (var i = 0; i < amountBubbles; i++)
                {
                    CreateBubble(new Vector3(0, 1536, 0f));
                }

                StartBubbles();
            }
        }

        public static void Clear()
        {
            // Removes the container's children, which are the bubble objects, before the list that
            // references them is emptied.
            if (_containerBubble != null)
            {
                _containerBubble.gameObject.RemoveAllChild();
            }

            Bubbles.Clear();
        }

        private static void StartBubbles()
        {
            var interval = TimeSpan.FromMilliseconds(_duration);
            // When a timer already exists, the reference is read again from the current container;
            // if that container has none, the else branch adds a new one. A timer that is found
            // keeps its original interval and Tick handler and is simply restarted.
            if (TimerBubbles != null)
            {
                TimerBubbles = _containerBubble.GetComponent<DispatcherTimer>();
            }

            if (TimerBubbles != null)
            {
                TimerBubbles.Begin();
            }
            else
            {
                TimerBubbles = _containerBubble.AddComponent<DispatcherTimer>();
                TimerBubbles.Interval = interval;
                TimerBubbles.IsLooped = true;
                TimerBubbles.Tick += (sender, args) =>
                {
                    // Random x from -1024 to 1023.
                    var startPos = (Random.Range(0, (int) _screenSize.x) - _screenSize.x/2);
                    // Starting at a random index, the loop walks the pool as a ring and launches
                    // the first bubble whose AnimationShow is false. If every bubble is busy,
                    // nothing launches on this tick; with an empty pool the loop never runs.
                    int random = Random.Range(0, Bubbles.Count);
                    for (var i = 0; i < Bubbles.Count; i++)
                    {
                        if (!Bubbles[random].AnimationShow)
                        {
                            // With _bubbleMaxSize at 192 this is -960, so the bubble starts one
                            // bubble height below the bottom edge and, mirrored by Bubble.Init,
                            // ends at 960.
                            float positionY = -_screenSize.y/2 - _bubbleMaxSize;
                            var startPosition = new Vector3(startPos, positionY, 0f);

                            Bubbles[random].gameObject.SetActive(true);
                            Bubbles[random].Init(startPosition);
                            break;
                        }

                        random++;
                        if (random >= Bubbles.Count)
                        {
                            random = 0;
                        }
                    }
                };
                TimerBubbles.Begin();
            }
        }

        private static void CreateBubble(Vector3 position)
        {
            var bubbleGo = new GameObject();
            bubbleGo.name = "bubble";
            bubbleGo.transform.parent = _containerBubble.transform;
            bubbleGo.transform.localScale = Vector3.one;

            var uiSprite = bubbleGo.AddComponent<UISprite>();
            uiSprite.atlas = _bubbleAtlas;

            // Picks sprite bubbles_1 to bubbles_3; randomSound is 0 or 1.
            var randomSpriteNumber = Random.Range(1, 4);
            var randomSound = Random.Range(0, 2);

            AddedAudioSources(bubbleGo, randomSound);

            uiSprite.spriteName = BubbleSpriteName + randomSpriteNumber;
            SetSpriteSize(uiSprite);
            uiSprite.depth = 1;

            if (uiSprite.height > _bubbleMaxSize)
                _bubbleMaxSize = uiSprite.height;

            uiSprite.transform.localPosition = position;

            // The bubble is added to the pool without being launched; only the timer tick starts
            // it.
            Bubbles.Add(bubbleGo.AddComponent<Bubble>());
        }

        private static void AddedAudioSources(GameObject bubbleGo, int random)
        {
            var audio = bubbleGo.AddComponent<AudioSource>();
            // Fixed low volume; playOnAwake is off, so the sound plays only when a Bubble starts
            // its animation.
            audio.volume = 0.03f;
            audio.playOnAwake = false;
            AudioClip clip = null;
            // An index with no loaded clip leaves the source with a null clip.
            if (random < AudioClipsBubbles.Count)
            {
                clip = AudioClipsBubbles[random];
            }

            audio.clip = clip;
        }

        private static void SetSpriteSize(UISprite sprite)
        {
            //we manualy set sprite size, because sprite in the new atlas can change applied resolution
            //so we need to calculate real size of atlas for anchors like bottomleft, bottomright, bottom, top
            var density = GraphicCoefficient.GetCoefficient();
            var spriteData = sprite.atlas.GetSprite(sprite.spriteName);
            // Atlas pixel size divided by the density coefficient: a 384-pixel sprite at
            // coefficient 2 becomes 192 units, and that height then feeds _bubbleMaxSize.
            sprite.width = (int) (spriteData.width/density);
            sprite.height = (int) (spriteData.height/density);
        }
    }
}

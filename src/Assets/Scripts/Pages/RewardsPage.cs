/*
 * Runs a workshop screen where the player drags ship parts onto a ship, one part per visit. On
 * arrival it loads a background and a crane, and `OnNavigatedToCompleted` builds the part group
 * for the current letters set from saved progress. The crane then slides the current part in, and
 * `OnManipulateReport` lets the player drag it onto `ShipCollider`. A successful drop advances and
 * saves progress through the options provider and swaps the left plate texture. After the last
 * part, a full ship sails across the screen and the page navigates back; repeating hand hints
 * prompt dragging and then tapping home.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.FenvilorLib.Unity3D;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Animations.EasingFunction;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.HandHint.Drag;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.Input;
using Assets.FenvilorLib.Unity3D.Layout;
using Assets.FenvilorLib.Unity3D.NGUI.Input;
using Assets.FenvilorLib.Unity3D.NGUI.Layout;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using letters.Scripts.Pages.Rewards;
using letters.Scripts.Pages.RewardMenu;

namespace letters.Scripts.Pages
{
    public class RewardsPage : PageBase
    {
        //Configure
        public List<string> PrefabsPath = new List<string>();

        public PointerManipulationReporter ManipulationReporter;
        public Scaler Scaler;
        public UIButtonSimpleBase HomeButton;

        public UITexture Background;
        public UITexture BgTrick;
        public UITexture LeftLabelTextute;
        public GameObject Container;
        public GameObject ShipContainer;
        public GameObject ShipActivity;
        public GameObject ShipTrick;
        public BoxCollider ShipCollider;
        public UIPanel PagePanel;
        public DragHandHint DragHint;
        public TapHandHint TapHint;

        public Material[] Spine;

        /// <summary>
        /// Index of the part to place next, which equals the count already placed; it is reset to 0
        /// once a ship is finished.
        /// </summary>
        private int _indexPart;
        /// <summary>
        /// Starts at the current letters set and is incremented after a ship is completed.
        /// </summary>
        private int _indexPrefab;
        private GameObject _ship;
        private GameObject _crane;
        private Storyboard _shipAnimation;
        private Storyboard _partAndCraneAnimation;

        /// <summary>
        /// Plate textures loaded during this visit, kept so `UnloadResources` can release them.
        /// </summary>
        private readonly List<Texture> _textures = new List<Texture>();

        private OptionsProvider _optionsProvider;
        private RepeatHint _partHint;
        private RepeatHint _homeButtonHint;
        private List<RewardPart> _parts = new List<RewardPart>();

        private RewardPart _currentPart;
        private Camera _camera;
        private int _activePointerId;
        /// <summary>
        /// X scale of the `Scaler`, used to turn screen offsets into local units for dragging.
        /// </summary>
        private float _scaleCoeff;
        /// <summary>
        /// Offset from the pointer to the part, captured on press so the part keeps its grab point
        /// instead of jumping under the finger.
        /// </summary>
        private Vector2 _delta;
        /// <summary>
        /// Switches `OnManipulateReport` between searching for a press on the part and dragging
        /// with one pointer.
        /// </summary>
        private bool _partFound;
        private MediaPlayer _mediaPlayer;

        protected override void Awake()
        {
            base.Awake();
            // Options and the media player come from the running entry point, cast to
            // `Application`.
            _optionsProvider = ((Application) EntryPointBase.Current).AppOptions;
            _mediaPlayer = ((Application)EntryPointBase.Current).AppMediaPlayer;
            _camera = Camera.main;
            HomeButton.Click += (o, args) => OnButtonHomeClick();
        }

        protected override void Update()
        {
            // Escape works as home only while the home button is visible, so it is ignored during
            // the crane slide and before a part is placed.
            if (Input.GetKeyDown(KeyCode.Escape) && HomeButton.gameObject.activeSelf)
            {
                OnButtonHomeClick();
            }
        }

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);
            _mediaPlayer.StopBackgroundSound();
            _mediaPlayer.PlayBackgroundMusic("Sounds/BackgroundMusic/MenuSound", false);
            // Destroys objects and releases textures left from an earlier visit before new ones
            // are loaded.
            UnloadResources();
            PagePanel.clipping = UIDrawCall.Clipping.None;
            Container.SetActive(false);
            ShipActivity.SetActive(true);
            ShipTrick.SetActive(false);
            HomeButton.gameObject.SetActive(false);
            _indexPart = _optionsProvider.GetShipProgress(_optionsProvider.CurrentLettersSet);
            _indexPrefab = _optionsProvider.CurrentLettersSet ;
            LoadBackground();
            // `_parts` is rebuilt later in `InitParts`, so here it still holds the earlier group,
            // or is empty on first entry; an empty list gives Count - 1 = -1, so any index of 0 or
            // more loads the trick background.
            if (_indexPart >= _parts.Count - 1)
            {
               InitTexture(BgTrick, "Images/BG/RewardTrickBg"); 
            }
        }

        public override void OnNavigatedToCompleted()
        {
            base.OnNavigatedToCompleted();
            InitParts();
            // Plate numbers count down: with 7 parts and 2 placed, cut_plate_5 is loaded.
            int index = _parts.Count - _indexPart;
            Texture texture = EntryPointBase.ResourcesLoader.Load<Texture>("Images/Rewards/LeftPart/cut_plate_" + index);
            _textures.Add(texture);
            LeftLabelTextute.mainTexture = texture;
            ManipulationReporter.Manipulated += OnManipulateReport;
            _scaleCoeff = Scaler.transform.localScale.x;

            // When the activity is the same as before, the current part and its group are hidden
            // and no crane runs, so nothing can be dragged and only the home button is offered.
            if (_optionsProvider.IsSameActivity)
            {
                HomeButton.gameObject.SetActive(true);
                Container.SetActive(true);
                ShipActivity.SetActive(true);
                _currentPart = _parts[_indexPart];
                _currentPart.gameObject.SetActive(false);
                _currentPart.Group.gameObject.SetActive(false);
                _mediaPlayer.PlaySound("Acts/RewardsPage/WorkShopSameActivity",false);
                return;
            }
            
            // Otherwise the arrival voice line ("a") plays and also starts the crane and part
            // slide.
            MoveCraneWithSound("a");
        }

        public override void OnNavigatedFrom()
        {
            // Mirrors the subscription in `OnNavigatedToCompleted`, so repeated visits do not
            // stack handlers.
            ManipulationReporter.Manipulated -= OnManipulateReport;
            Utilities.DestroyAnimations(_partAndCraneAnimation);
            // Stops pending sound, crane and ship coroutines so they do not run after their
            // objects are removed by `UnloadResources`.
            StopAllCoroutines();
            UnloadResources();
            _mediaPlayer.StopAllSounds();
            base.OnNavigatedFrom();
        }

        /// <summary>
        /// In search mode, every pointer that is not lifting is tested against the part's collider
        /// in world space; a hit records its id and offset. In drag mode, only that pointer is
        /// followed, and on Up the part counts as placed if its position lies inside the ship
        /// collider.
        /// </summary>
        private void OnManipulateReport(object sender, List<Pointer> pointers)
        {
            if (!_partFound)
            {
                // The loop does not break, so if several pointers hit the part, the last one in
                // the list becomes the active pointer.
                foreach (Pointer pointer in pointers.Where(a => a.Action != PointerActionEnum.Up))
                {
                    Vector2 pointerPosition = GetScaledCentredPosition(pointer);
                    // The hit test uses the camera's world point for the raw screen position,
                    // while `_delta` uses scaled, centred coordinates.
                    Vector3 transformedPointerPosition = _camera.ScreenToWorldPoint(pointer.Position);
                    if (_currentPart.BoxCollider.bounds.Contains(transformedPointerPosition))
                    {
                        _delta = (Vector2)_currentPart.transform.localPosition - pointerPosition;
                        _activePointerId = pointer.Id;
                        _partFound = true;
                        _currentPart.OnPressDown();
                        StopDragHint();
                    }
                }
            }
            else
            {
                Pointer targetPointer = pointers.FirstOrDefault(a => a.Id == _activePointerId);
                // If a report does not contain the active pointer, the frame is ignored and the
                // drag stays active.
                if (targetPointer == null) return;
                if (targetPointer.Action == PointerActionEnum.Up)
                {
                    if (ShipCollider.bounds.Contains(_currentPart.transform.position) &&
                        _currentPart.BoxCollider.enabled)
                    {
                        _currentPart.BoxCollider.enabled = false;
                        _currentPart.OnPressUp();
                        CompletedPart();
                    }
                    // A drop outside the ship only ends the drag; no progress is recorded.
                    _partFound = false;
                }
                else
                {
                    _currentPart.MoveTo(GetScaledCentredPosition(targetPointer) + _delta, _scaleCoeff);
                }
            }
        }

        private Vector2 GetScaledCentredPosition(Pointer pointer)
        {
            // Converts a screen position to centred local units: on a 2048x1536 screen with scale
            // 0.5, a pointer at (1224, 768) gives ((1224 - 1024) / 0.5, 0) = (400, 0).
            return ((Vector2)pointer.Position - Stretch.ScreenSize*0.5f)/_scaleCoeff;
        }

        private void UnloadResources()
        {
            // Destroys the crane, the part group and any ship, then releases every tracked plate
            // texture and both background textures.
            Container.RemoveAllChild();
            ShipContainer.RemoveAllChild();
            _ship = null;
            _crane = null;
            foreach (Texture t in _textures)
            {
                EntryPointBase.ResourcesLoader.Unload(t);
            }

            EntryPointBase.ResourcesLoader.Unload(Background.mainTexture);
            EntryPointBase.ResourcesLoader.Unload(BgTrick.mainTexture);
        }

        private void LoadBackground()
        {
            // The crane is parented under `Container` and kept hidden until
            // `AnimationPartAndCrane` shows it.
            InitTexture(Background, "Images/BG/Rewards_cut_back_boat_workshop");
            var cranePrefab = EntryPointBase.ResourcesLoader.Load<GameObject>("Prefabs/Rewards/Crane");
            _crane = Instantiate(cranePrefab);
            if (_crane == null)
                return;
            _crane.transform.parent = Container.transform;
            _crane.transform.localScale = Vector3.one;
            _crane.transform.localPosition = Vector3.zero;
            _crane.SetActive(false);
        }

        /// <summary>
        /// The defaults size the texture to 2048x1536 at depth -10, which places it behind widgets
        /// of higher depth.
        /// </summary>
        private void InitTexture(UITexture texture, string texturePath, int depth = -10, int width = 2048,
            int height = 1536)
        {
            texture.mainTexture = EntryPointBase.ResourcesLoader.Load<Texture>(texturePath);
            texture.depth = depth;
            texture.width = width;
            texture.height = height;
        }

        private void InitParts()
        {
            // With no prefab names configured, `_parts` and `_currentPart` are left as they were.
            if (PrefabsPath.Count == 0)
            {
                return;
            }
            var path = "Prefabs/Rewards/" + PrefabsPath[_indexPrefab];
            var prefab = EntryPointBase.ResourcesLoader.Load<RewardParts>(path);
            var group = Instantiate(prefab);
            if (group == null)
                return;
            group.gameObject.transform.parent = Container.transform;
            group.gameObject.transform.localScale = Vector3.one;
            group.gameObject.transform.localPosition = Vector3.zero;
            _parts = group.Parts;
            _currentPart = _parts[_indexPart];
            for (int i = 0; i < _parts.Count; i++)
            {
                // The first flag is true only for the current part; the second is true for every
                // part up to and including it. For example, with `_indexPart` 2, parts 0 to 2 get
                // true and only part 2 is marked current.
                _parts[i].Init(i == _indexPart, _indexPart >= i);
            }
        }

        private void CreateShip()
        {
            var shipPrefab =
                EntryPointBase.ResourcesLoader.Load<GameObject>("Prefabs/Rewards/FullShips/" +
                                                                PrefabsPath[_indexPrefab]);
            _ship = Instantiate(shipPrefab);
            if (_ship != null && shipPrefab != null)
            {
               
                _ship.transform.parent = ShipContainer.transform;
                _ship.transform.localScale = shipPrefab.transform.localScale;
                // An even prefab index starts the ship at x = 1200 and an odd one at x = -1200;
                // `ShipAnimation` then sails it to the opposite side.
                int coeff = _indexPrefab%2 == 0 ? 1 : -1;
                _ship.transform.localPosition = new Vector3(1200*coeff, 0, 0);
            }
        }


        private void CompletedPart()
        {
            // The "b" line is chosen from `_indexPart` before the increment below, so it matches
            // the part just placed.
            MoveCraneWithSound("b");
            _mediaPlayer.PlaySound("Acts/RewardsPage/Effects/boat_part_install", false);
            _indexPart++;
            // The open activity is unlocked only while the set is not yet marked complete, so
            // replaying a finished set leaves it unchanged.
            if (!_optionsProvider.GetlettersSetProgress(_optionsProvider.CurrentLettersSet))
            {
                // Reaching 7 placed parts marks the set as finished and resets the open activity
                // to 0; otherwise the open activity equals the number of parts placed.
                if (_indexPart == 7)
                {
                    _optionsProvider.SaveLettersSetValue(_optionsProvider.CurrentLettersSet, true);
                    _optionsProvider.SavelettersSetProgress(_optionsProvider.CurrentLettersSet, true);
                    _optionsProvider.CurrentOpenActivity = 0;
                }
                else
                {
                    _optionsProvider.CurrentOpenActivity = _indexPart;
                }
            }
            // Uses the incremented index: with 7 parts, after the fifth part cut_plate_2 is
            // loaded, and after the last part cut_plate_0 is loaded.
            int index = _parts.Count - _indexPart;
            Texture texture = EntryPointBase.ResourcesLoader.Load<Texture>("Images/Rewards/LeftPart/cut_plate_" + index);
            _textures.Add(texture);
            LeftLabelTextute.mainTexture = texture;
            if (_indexPart >= _parts.Count)
            {
                CreateShip();
                if (!((Application)EntryPointBase.Current).IsFullVersion)
                {
                    FlurryAgent.Instance.logEvent(_optionsProvider.IsBabyMode ? "baby_mode_reward_assembled" : "built_boat_" + _indexPrefab);
                }
                // Moves to the next prefab for the following ship and stores that choice as the
                // ship type.
                _indexPrefab++;
                _optionsProvider.ShipTypeIndex = _indexPrefab;
                _indexPart = 0;
                StartCoroutine(WaitAnimationShip());
            }
            else
            {
                HomeButton.gameObject.SetActive(true);
                InitTapHint();
            }
            // Saved after the reset above, so a finished ship stores progress 0 for the set.
            _optionsProvider.SaveShipProgress(_optionsProvider.CurrentLettersSet, _indexPart);
        }

        private IEnumerator WaitAnimationShip()
        {
            // Waits 2 seconds after the last part before swapping the workshop view for the full
            // ship view.
            yield return new WaitForSeconds(2);
            ShipActivity.SetActive(false);
            ShipTrick.SetActive(true);
            ShipAnimation();
            HomeButton.gameObject.SetActive(true);
        }

        private void ShipAnimation()
        {
            _mediaPlayer.PlaySound("other/ship_moving");
            if (_shipAnimation != null)
            {
                Destroy(_shipAnimation);
            }
            // Water animation is optional on the ship prefab and starts only when the component is
            // present.
            BoatWaterAnimation water = _ship.GetComponent<BoatWaterAnimation>();
            if (water != null)
            {
                water.Init(0.7f);
            }
            Vector3 startPos = _ship.transform.localPosition;
            // The end point mirrors the start and pushes 800 further out: a start of 1200 gives an
            // end of -2000, and a start of -1200 gives 2000.
            Vector3 endPos = new Vector3(-_ship.transform.localPosition.x, _ship.transform.localPosition.y);
            if (endPos.x > 0)
            {
                endPos = endPos + new Vector3(800, 0, 0);
            }
            else
            {
                endPos = endPos + new Vector3(-800, 0, 0);
            }

            if (_shipAnimation != null)
            {
                Destroy(_shipAnimation);
            }
            _shipAnimation = gameObject.AddComponent<Storyboard>();
           
            var shipMove = new Vector3Animation
            {
                RepeatForever = false,
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(4500),
                From = startPos,
                To = endPos,
                EasingFunction = new Linear
                {
                    EasingMode = EasingMode.EaseOut
                }
            };
            _shipAnimation.Children.Add(shipMove);
            shipMove.Tick += (object value) =>
            {
                _ship.gameObject.transform.localPosition = (Vector3) value;
            };
            // When the 4.5-second sail finishes, the page leaves toward the reward menu.
            _shipAnimation.Completed += (sender, args) => GoToRewardMenu();
            _shipAnimation.Begin();
        }

       

        private void GoToRewardMenu()
        {
            // Trims the navigation stack to its first two pages plus the last one. With 6 pages,
            // RemoveRange(2, 3) removes indices 2 to 4, then index 2 is made current before going
            // back.
            if (NavigationControllerBase.Pages.Count - 3 > 0)
            {
                NavigationControllerBase.Pages.RemoveRange(2, NavigationControllerBase.Pages.Count - 3);
                NavigationControllerBase.CurrentPageIndex = 2;
            }
           EntryPointBase.NavigationController.GoBack(true, EntryPointBase.LoadPage.LoadingPage);
        }

        /// <summary>
        /// Slides the crane, the current part and its group together from a -1200 x offset back to
        /// their positions over `time` milliseconds, then enables dragging.
        /// </summary>
        private void AnimationPartAndCrane(float time = 2500f, bool firstStart = false)
        {
            // On the first start, the crane sound is stopped by a coroutine after the slide
            // duration; otherwise it is played once.
            if (!firstStart)
            {
                _mediaPlayer.PlaySound("Acts/RewardsPage/Effects/crane_moving_2", false,
                    false);
            }
            else
            {
                StartCoroutine(PlayCraneSound("Acts/RewardsPage/Effects/crane_moving_2", time / 1000));
            }
            var startPoint = new Vector3(-1200, 0, 0);
            var endPoint = Vector3.zero;
            RewardPart part = _parts[_indexPart];
            Vector3 cranePosition = _crane.transform.localPosition;
            Vector3 partGroupPosition = part.Group.transform.localPosition;
            // The crane is moved to its offset start before it is shown, so it does not appear at
            // its final spot first.
            _crane.transform.localPosition = cranePosition + startPoint;
            _crane.SetActive(true);
            Container.SetActive(true);

            // The previous storyboard is destroyed before a new one is added, so only one
            // storyboard drives the crane.
            Utilities.DestroyAnimations(_partAndCraneAnimation);
            _partAndCraneAnimation = gameObject.AddComponent<Storyboard>();
            var partAndCraneMove =
                new Vector3Animation
                {
                    RepeatForever = false,
                    AutoReverse = false,
                    Duration = TimeSpan.FromMilliseconds(time),
                    From = startPoint,
                    To = endPoint,
                    EasingFunction = new Linear
                    {
                        EasingMode = EasingMode.EaseOut
                    }
                };
            _partAndCraneAnimation.Children.Add(partAndCraneMove);
            partAndCraneMove.Tick += (object value) =>
            {
                _crane.transform.localPosition = cranePosition + (Vector3) value;
                // The part is positioned from its `StartPosition` rather than from its current
                // position, so each slide ends exactly at the start spot.
                part.transform.localPosition = part.StartPosition + (Vector3) value;
                part.Group.transform.localPosition = partGroupPosition + (Vector3) value;
            };
            _partAndCraneAnimation.Completed += (sender, args) => 
            {
                // Enabling the collider only after the slide means a drop cannot complete the part
                // while it is still moving in.
                _parts[_indexPart].BoxCollider.enabled = true;
                InitDragHint();
            }
            ;
            _partAndCraneAnimation.Begin();
        }

        private void InitDragHint()
        {
            // The callback reads `_parts[_indexPart]` each time it runs, so the hint always shows
            // the current part's drag from its start position to its end position.
            _partHint = new RepeatHint(gameObject, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(5), 3, () =>
            {
                RewardPart part = _parts[_indexPart];
                DragHint.Init(part.StartPosition, part.EndPosition, TimeSpan.FromSeconds(2), part.transform, true,
                    TimeSpan.FromSeconds(2), true);
                DragHint.Play();
                return TimeSpan.FromSeconds(3);
            });
            // The first hint appears 2 seconds after the slide ends; `StopDragHint` cancels it
            // when the part is pressed.
            _partHint.StartWithFirstInterval(TimeSpan.FromSeconds(2));
        }

        private void InitTapHint()
        {
            _homeButtonHint = new RepeatHint(gameObject, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(5), 3, () =>
            {
                // Points the tap hint at the home button's world position.
                TapHint.Init(Vector2.zero, HomeButton.transform.position, TimeSpan.FromSeconds(2), false);
                TapHint.Play();
                return TimeSpan.FromSeconds(3);
            });
            _homeButtonHint.StartWithFirstInterval(TimeSpan.FromSeconds(2));
        }

        private void StopTapHint()
        {
            // Stays null until the first part is placed, so a home press before that only stops
            // the ship animation and navigates.
            if (_homeButtonHint == null)
            {
                return;
            }
            _homeButtonHint.Stop();
            TapHint.Stop();
        }

        private void StopDragHint()
        {
            _partHint.Stop();
            DragHint.Stop();
        }

        /// <summary>
        /// Plays the sound and stops it after `time` seconds, matching the crane slide on the first
        /// start.
        /// </summary>
        private IEnumerator PlayCraneSound(string soundName, float time)
        {
            _mediaPlayer.PlaySound(soundName, false, true);
            yield return new WaitForSeconds(time);
            _mediaPlayer.StopSound(soundName);
        }

        /// <summary>
        /// Builds the voice line from the next part number. With 7 parts and "a": index 0 gives
        /// Workshop_1a, index 5 gives Workshop_almostdone_a, and index 6 gives Workshop_last_a.
        /// </summary>
        private void MoveCraneWithSound(string typeSound)
        {
            int indexSound = _indexPart + 1;
            string sound = "Acts/RewardsPage/Workshop_" + indexSound + typeSound;
            if (indexSound == _parts.Count - 1)
            {
                sound = "Acts/RewardsPage/Workshop_almostdone_" + typeSound;
            }
            else if (indexSound == _parts.Count)
            {
                sound = "Acts/RewardsPage/Workshop_last_" + typeSound;
            }
            // Only the first part of the first prefab gets the intro. The crane slide then lasts
            // as long as the intro, using `TimeSpan.Seconds`, the whole-seconds part, so a
            // 3.8-second intro gives 3000 ms.
            if (_indexPart == 0 && _indexPrefab == 0 && typeSound == "a")
            {
                StartCoroutine(PlaySoundWithIntro("Acts/RewardsPage/workshop_intro", sound));
                AnimationPartAndCrane(_mediaPlayer.GetSoundDuration("Acts/RewardsPage/workshop_intro").Seconds*1000, true);
            }
            else
            {
                _mediaPlayer.PlaySound(sound, true, false);
                // Only the arrival line ("a") moves the crane; the "b" line after a placement only
                // plays sound.
                if (typeSound == "a")
                {
                    StartCoroutine(WaitCrane(0));
                }
            }
        }

        private IEnumerator PlaySoundWithIntro(string intro, string sound)
        {
            _mediaPlayer.PlaySound(intro, false);
            // Waits for the intro's whole seconds plus 0.5 seconds before the step line plays.
            yield return new WaitForSeconds(_mediaPlayer.GetSoundDuration(intro).Seconds + 0.5f);
            _mediaPlayer.PlaySound(sound, false);
        }

        private IEnumerator WaitCrane(float duration)
        {
            // With duration 0, this waits for the next frame and then starts the slide with the
            // default 2500 ms.
            yield return new WaitForSeconds(duration);
            AnimationPartAndCrane();
        }

        private void OnButtonHomeClick()
        {
            StopTapHint();
            // The ship animation is stopped before the stack is changed and navigation starts.
            if (_shipAnimation != null)
            {
                _shipAnimation.Stop();
            }
            // How much of the stack is kept depends on progress. With no part placed, or a ship
            // just finished, the first two pages plus the last are kept; otherwise the first four
            // plus the last are kept. For example, with 8 pages, RemoveRange(4, 3) leaves indices
            // 0 to 3 and 7.
            if (_indexPart == 0)
            {
                if (NavigationControllerBase.Pages.Count - 3 > 0)
                {
                    NavigationControllerBase.Pages.RemoveRange(2, NavigationControllerBase.Pages.Count - 3);
                    NavigationControllerBase.CurrentPageIndex = 2;
                }
            }
            else
            {
                if (NavigationControllerBase.Pages.Count - 5 > 0)
                {
                    NavigationControllerBase.Pages.RemoveRange(4, NavigationControllerBase.Pages.Count - 5);
                    NavigationControllerBase.CurrentPageIndex = 4;
                }
            }
            EntryPointBase.NavigationController.GoBack(false, EntryPointBase.LoadPage.LoadingPage);
        }
    }
}

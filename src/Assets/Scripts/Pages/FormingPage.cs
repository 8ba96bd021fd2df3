/*
 * Runs a letter-assembly puzzle: the current letter's parts are spawned at randomized start spots,
 * and the player drags each one with a pointer until it lands near its target and snaps. Pointer
 * batches arrive in OnPointerManipulation, which holds one piece at a time, tracked by pointer id
 * and grab offset in screen-centred, scale-divided coordinates. When AmountParts reaches zero,
 * PuzzleCollected saves progress, animates the finished letter, and either goes to the rewards
 * page or shows the next/previous buttons. Repeating drag and tap hints are restarted after player
 * actions. PrepareNewLevel must run before GenerateParts so that old pieces and their textures are
 * released first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.HandHint.Drag;
using Assets.FenvilorLib.Unity3D.HandHint.Tap;
using Assets.FenvilorLib.Unity3D.Input;
using Assets.FenvilorLib.Unity3D.Layout;
using Assets.FenvilorLib.Unity3D.NGUI.Input;
using Assets.FenvilorLib.Unity3D.NGUI.Layout;
using Assets.FenvilorLib.Unity3D.NGUI.ProgressTools;
using Assets.FenvilorLib.Unity3D.Pages;
using letters.Scripts.Pages.Forming;
using Spine.Unity;
using UnityEngine;

namespace letters.Scripts.Pages
{
    public class FormingPage : LettersGamePageBase
    {
        /// <summary>
        /// Every spawned piece of the current letter; PrepareNewLevel destroys them and empties the
        /// list.
        /// </summary>
        public readonly List<LetterPiece> Pieces = new List<LetterPiece>();
        /// <summary>
        /// Targets of the parts that were actually created; its count becomes AmountParts.
        /// </summary>
        private readonly List<Vector2> _correctPositions = new List<Vector2>();
        public SkeletonAnimation Cat;
        public PointerManipulationReporter PointerManipulationReporter;
        public Scaler Scaler;
        public UITexture Background;
        public UIButtonSimpleBase NextButton, PrevButton, PlayLetterButton;
        public GameObject ContainerBubbles, ContainerParts;
        public ProgressBar ProgressBar;
        /// <summary>
        /// Parts still left to snap; each snap decrements it, and at zero or below the puzzle
        /// counts as collected.
        /// </summary>
        public int AmountParts;

        public DragHandHint DragHint;
        public TapHandHint TapHint;

        /// <summary>
        /// _indexLetter is the letter on screen and wraps in both directions; _indexTask counts
        /// completed puzzles and drives saved progress.
        /// </summary>
        private int _indexLetter;
        /// <summary>
        /// Set on the first OnNavigatedTo, so LetterBuilder.Init runs only once per page instance.
        /// </summary>
        private bool _letterProcessing;
        private List<char> _lettersList = new List<char>();
        private char _letter;
        private int _indexTask;
        private int _lastLayer;
        /// <summary>
        /// Id of the pointer that owns the drag; while a piece is held, other pointers are ignored.
        /// </summary>
        private int _indexOfActiveTouch;
        private float _scaleCoeff;
        /// <summary>
        /// Offset from the pointer to the piece origin at grab time, so the piece keeps that offset
        /// instead of jumping under the finger.
        /// </summary>
        private Vector2 _dragAndDropDelta;
        private LetterPiece _activePiece;
        private RepeatHint _pieceHint;
        private RepeatHint _nextButtonHint;
        /// <summary>
        /// Number of letters in the current set, which is how many puzzles finish the set.
        /// </summary>
        private int _indexForShow;
        private List<Vector2> _possiblePositions;

        protected override void InitPage()
        {
            base.InitPage();

            NextButton.Click += (sender, args) => OnTaskClick(true);
            PrevButton.Click += (sender, args) => OnTaskClick(false);

            // Six start spots, rolled once per page instance; part n starts at entry n-1, e.g.
            // part 1 gets x in [-450,-400) and y in [150,250), since integer Random.Range excludes
            // its maximum.
            _possiblePositions = new List<Vector2>
            {
                new Vector2(UnityEngine.Random.Range(-450, -400), UnityEngine.Random.Range(150, 250)),
                new Vector2(UnityEngine.Random.Range(-200, -100), UnityEngine.Random.Range(-250, -200)),
                new Vector2(UnityEngine.Random.Range(-460, -380), UnityEngine.Random.Range(-210, -180)),
                new Vector2(UnityEngine.Random.Range(-400, -220), UnityEngine.Random.Range(-150, 50)),
                new Vector2(UnityEngine.Random.Range(-450, -300), UnityEngine.Random.Range(-200, 0)),
                new Vector2(UnityEngine.Random.Range(-300, 150), UnityEngine.Random.Range(200, 250))
            };
        }

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);

            _indexForShow = ActiveLetters.GetLettersList(OptionsProvider.CurrentLettersSet).Count;

            // Saved progress at or past the set size (e.g. 10 of 10) is reset to 0, which keeps
            // _lettersList[_indexLetter] in range.
            if (OptionsProvider.FormingProgress >= _indexForShow)
            {
                OptionsProvider.FormingProgress = 0;
            }

            ProgressBar.gameObject.SetActive(!IsSetFinished);
            PointerManipulationReporter.Manipulated += OnPointerManipulation;

            if (IsSetFinished)
            {
                _indexTask = _indexLetter = 0;
            }
            else
            {
                _indexLetter = _indexTask = OptionsProvider.FormingProgress;
            }

            BubbleFactory.Init(ContainerBubbles, gameObject, 600f, 20);

            if (_letterProcessing == false)
            {
                _letterProcessing = true;
                LetterBuilder.Init(ContainerParts, PlayLetterButton, gameObject);
            }

            SetButtonsVisible(false);
            // Clears leftover pieces now; the new parts are spawned only in
            // OnNavigatedToCompleted, which reads the _letter chosen below.
            PrepareNewLevel();
            _lettersList = ActiveLetters.GetLettersList(OptionsProvider.CurrentLettersSet);
            _letter = _lettersList[_indexLetter];
            Background.mainTexture = EntryPointBase.ResourcesLoader.Load<Texture>("Images/BG/activity_2_back");

            MediaPlayer.PlayUnderwaterSound();
        }

        public override void OnNavigatedToCompleted()
        {
            base.OnNavigatedToCompleted();

            // Cached for GetScaledCentredPosition and LetterPiece.MoveTo.
            _scaleCoeff = Scaler.transform.localScale.x;
            ProgressBar.ItemsCount = _indexForShow;
            ProgressBar.DrawProgressItems();

            if (IsSetFinished == false)
            {
                ProgressBar.FillProgress(OptionsProvider.FormingProgress, false);
            }
            else
            {
                // A finished set shows no progress, so the bar is emptied and destroyed.
                ProgressBar.ItemsCount = 0;
                ProgressBar.DestroyProgress();
            }

            ContainerParts.SetActive(true);
            // Spawns parts, plays the voice prompt after 1 s and starts the drag hint after 2 s.
            GenerateParts();
            StartCoroutine(WaitBeforeTask());
            InitDragHint(TimeSpan.FromSeconds(2));
        }

        public override void OnNavigatedFrom()
        {
            PrepareNewLevel();
            StopAllCoroutines();
            base.OnNavigatedFrom();
        }

        protected override string GetGameName()
        {
            return "Forming";
        }

        public override void OnNavigatedFromCompleted()
        {
            // Matches the += in OnNavigatedTo, so repeated visits do not stack handlers.
            PointerManipulationReporter.Manipulated -= OnPointerManipulation;
            BubbleFactory.Clear();
            LetterBuilder.Clear();
            EntryPointBase.ResourcesLoader.Unload(Background.mainTexture);

            StopAllCoroutines();

            base.OnNavigatedFromCompleted();
        }

        private void InitDragHint(TimeSpan firstInterval)
        {
            var activePieces = Pieces.FindAll(a => a.IsSnapped == false);

            if (activePieces.Count == 0)
            {
                return;
            }

            // Picks the topmost unsnapped piece, the same one a touch on overlapping pieces would
            // grab first.
            var piece = activePieces.Find(a => a.View.depth == activePieces.Max(x => x.View.depth));
            var firstPosition = piece.transform.localPosition;
            var targetPosition = piece.TargetPosition;

            _pieceHint = new RepeatHint(
                gameObject,
                TimeSpan.FromSeconds(7),
                TimeSpan.FromSeconds(7),
                100,
                () =>
                {
                    // The start and target positions were captured when the hint was built, so a
                    // piece moved later is not reflected until InitDragHint runs again.
                    DragHint.Init(firstPosition, targetPosition, TimeSpan.FromSeconds(1),
                        piece.transform, true, TimeSpan.FromSeconds(1), true);
                    DragHint.Play();
                    return TimeSpan.FromSeconds(5);
                });

            _pieceHint.StartWithFirstInterval(firstInterval);
        }
        
        private void InitTapHint()
        {
            _nextButtonHint = new RepeatHint(
                gameObject,
                TimeSpan.FromSeconds(1),
                TimeSpan.FromSeconds(7),
                100,
                () =>
                {
                    // Reads the button position on every play, so the hand follows the current
                    // layout.
                    TapHint.TargetPosition = NextButton.transform.position;
                    TapHint.Play();
                    return TimeSpan.FromSeconds(5);
                });

            _nextButtonHint.StartWithFirstInterval(TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// Relies on InitDragHint having created _pieceHint at least once; StopTapHint checks for
        /// null because its hint exists only after the first collected puzzle.
        /// </summary>
        private void StopDragHint()
        {
            _pieceHint.Stop();
            DragHint.Stop();
        }

        private void StopTapHint()
        {
            if (_nextButtonHint == null)
            {
                return;
            }

            _nextButtonHint.Stop();
            TapHint.Stop();
        }

        private void OnPointerManipulation(object sender, List<Pointer> pointers)
        {
            // With nothing held, a grab is looked for; otherwise only the owning pointer moves the
            // held piece.
            if (_activePiece == null)
            {
                // Move counts as well as Down, so a finger sliding onto a piece also picks it up.
                var pointersDownOrMove = pointers.Where(p => p.Action == PointerActionEnum.Down || p.Action == PointerActionEnum.Move);

                foreach (var pointer in pointersDownOrMove)
                {
                    var scaledCentredPosition = GetScaledCentredPosition(pointer);

                    // Higher depth is tried first, so where pieces overlap the one drawn on top
                    // wins.
                    var touchedPiece =
                        (from p in Pieces where p.IsSnapped == false
                            orderby p.View.depth descending select p).FirstOrDefault(p => p.IsNearly(scaledCentredPosition));

                    // The loop continues after a grab, so if several pointers hit pieces in one
                    // batch, the last one processed ends up held.
                    if (touchedPiece != null)
                    {
                        StopDragHint();
                        SetButtonsVisible(false);
                        _activePiece = touchedPiece;
                        _indexOfActiveTouch = pointer.Id;
                        // Example: piece at (100,50) and pointer at (90,40) give a delta of
                        // (10,10).
                        _dragAndDropDelta = (Vector2)touchedPiece.transform.localPosition - scaledCentredPosition;
                        UpPiece(_activePiece);
                    }
                }
            }
            else
            {
                var activePointer = pointers.FirstOrDefault(p => p.Id == _indexOfActiveTouch);

                if (activePointer == null)
                {
                    return;
                }

                // A release without a snap leaves the piece where it is and restarts the hint with
                // a 7 s delay.
                if (activePointer.Action == PointerActionEnum.Up)
                {
                    _activePiece = null;
                    InitDragHint(TimeSpan.FromSeconds(7));
                    return;
                }

                _activePiece.MoveTo(GetScaledCentredPosition(activePointer) + _dragAndDropDelta, _scaleCoeff);

                // Checked on every move, so a piece snaps during the drag without being released.
                if (_activePiece.IsNearlyToTargetPosition(
                    _activePiece.transform.localPosition, _activePiece.TargetPosition))
                {
                    MediaPlayer.PlaySound("Acts/Forming/snap", false);
                    _activePiece.SnapOnTargetPosition();
                    _activePiece = null;
                    AmountParts--;
                    InitDragHint(TimeSpan.FromSeconds(7));

                    if (AmountParts <= 0)
                    {
                        PuzzleCollected();
                    }

                    _activePiece = null;
                }
            }
        }

        private void UpPiece(LetterPiece piece)
        {
            // Only unsnapped pieces are restacked; snapped ones keep their depths.
            var list = Pieces.Where(p => p.IsSnapped == false).ToList();
            // Appending 0 keeps Max from throwing on an empty sequence, and +5 lifts the grabbed
            // piece above all the others.
            var maxLayer = (from t in list select t.View.depth).Concat(new[] {0}).Max();
            piece.View.depth = maxLayer + 5;
            var pieces = (from p in list orderby p.View.depth select p).ToList();

            // Depths are renumbered 20, 25, 30… in stacking order. Example: depths 4,5,6 with 4
            // grabbed become 5,6,11, then 20,25,30.
            for (var index = 0; index < pieces.Count; index++)
            {
                pieces[index].View.depth = 20 + (5*index);
            }
        }

        private Vector2 GetScaledCentredPosition(Pointer pointer)
        {
            // Subtracting half the screen moves the origin to the centre, and dividing by scale
            // gives layout units. Example: a 1920x1080 screen, scale 2 and pointer (1160,540) give
            // (100,0).
            return ((Vector2)pointer.Position - Stretch.ScreenSize*0.5f) / _scaleCoeff;
        }

        private IEnumerator WaitBeforeTask()
        {
            yield return new WaitForSeconds(1);
            MediaPlayer.PlaySound("Acts/Forming/build_letters", false);
        }

        /// <summary>
        /// Also shows the buttons and stops the letter animation; each piece's texture is unloaded
        /// before its object is destroyed.
        /// </summary>
        private void PrepareNewLevel()
        {
            SetButtonsVisible(true);
            LetterBuilder.StopAnimation();

            foreach (var piece in Pieces)
            {
                EntryPointBase.ResourcesLoader.Unload(piece.View.mainTexture);
                Destroy(piece.gameObject);
            }

            Pieces.Clear();
            _correctPositions.Clear();
        }

        private void OnTaskClick(bool next)
        {
            StopTapHint();
            StopDragHint();

            if (next)
            {
                // Next is blocked once every puzzle in an unfinished set is done.
                if (_indexTask >= _indexForShow && !IsSetFinished)
                {
                    return;
                }

                // Indices wrap: with 5 letters, next from 4 goes to 0 and previous from 0 goes to
                // 4.
                _indexLetter++;

                if (_indexLetter >= _lettersList.Count)
                {
                    _indexLetter = 0;
                }
            }
            else
            {
                _indexLetter--;

                if (_indexLetter < 0)
                {
                    _indexLetter = _lettersList.Count - 1;
                }

                if (_indexLetter >= _lettersList.Count)
                {
                    _indexLetter = 0;
                }
            }

            // Rebuilds in order: clear the old pieces, choose the letter, spawn its parts,
            // schedule the hint.
            PrepareNewLevel();
            _letter = _lettersList[_indexLetter];
            GenerateParts();
            InitDragHint(TimeSpan.FromSeconds(7));
        }

        /// <summary>
        /// numberParts is 1-based. A false result means the part is not counted, and neither its
        /// target nor its depth step is added.
        /// </summary>
        private bool CreatePart(int numberParts, Vector2 destinationPoint)
        {
            var position = GetPosition(numberParts - 1);
            var partPrefab = EntryPointBase.ResourcesLoader.Load<GameObject>("Images/Forming/Parts/" + _letter + "_part" + numberParts).GetComponent<UITexture>();

            if (partPrefab == null)
            {
                return false;
            }

            var initPiece = Instantiate(partPrefab);

            if (initPiece != null)
            {
                // The texture's pixel size sets the widget size.
                var spriteTexture = EntryPointBase.ResourcesLoader.Load<Texture2D>("Images/Forming/" + _letter + "_part_" + numberParts);
                initPiece.mainTexture = spriteTexture;
                initPiece.width = spriteTexture.width;
                initPiece.height = spriteTexture.height;
                var letterPiece = initPiece.gameObject.AddComponent<LetterPiece>();
                initPiece.transform.parent = ContainerParts.transform;
                initPiece.transform.localPosition = position;
                initPiece.transform.localScale = Vector3.one;
                letterPiece.View = initPiece;
                letterPiece.TargetPosition = destinationPoint;
                Pieces.Add(letterPiece);
                // Each new part gets the current _lastLayer, so later parts draw above earlier
                // ones.
                initPiece.depth = _lastLayer;
            }

            return true;
        }

        /// <summary>
        /// Loads the letter outline, creates one part per listed target, and sets AmountParts.
        /// </summary>
        private void GenerateParts()
        {
            LetterBuilder.LoadLetter(false, _letter);
            var listOfPuzzlePositions = LettersPosition.GetLetterPossition(_letter);

            // Example with 3 parts: depths 3,4,5, then _lastLayer becomes 7 and the last piece is
            // raised to 7.
            _lastLayer = 3;

            for (var i = 0; i < listOfPuzzlePositions.Count; i++)
            {
                var result = CreatePart(i + 1, listOfPuzzlePositions[i]);

                if (result)
                {
                    _correctPositions.Add(listOfPuzzlePositions[i]); _lastLayer++;
                }
            }

            _lastLayer++;
            // Needs at least one created piece. This raises the last piece to the top, which makes
            // it the first drag-hint target.
            Pieces[Pieces.Count - 1].View.depth = _lastLayer;

            AmountParts = _correctPositions.Count;
        }

        private Vector2 GetPosition(int index)
        {
            // Parts beyond the six rolled spots start at Vector2.one.
            if (index < 0 || index >= _possiblePositions.Count)
            {
                return Vector2.one;
            }

            return (_possiblePositions[index]);
        }

        /// <summary>
        /// Example: with 10 letters and progress 9, one collect saves 10, fills the bar to 10, then
        /// goes to rewards and resets progress to 0.
        /// </summary>
        private void PuzzleCollected()
        {
            _indexTask++;

            if (IsSetFinished == false)
            {
                OptionsProvider.FormingProgress = _indexTask;
            }

            if (_indexTask <= _indexForShow)
            {
                ProgressBar.FillProgress(_indexTask, true);
            }

            // Shows the completed letter and animates it using the piece views.
            LetterBuilder.LoadLetter(true, _letter);
            var pieces = (from piece in Pieces select piece.View).ToList();
            LetterBuilder.ShowAnimation(pieces);

            // Plays hand_up once, then the Complete handler switches to a looping idle_1.
            Cat.state.SetAnimation(0, "hand_up", false);
            Cat.state.Complete += (state, index, count) => { Cat.state.SetAnimation(0, "idle_1", true); };

            if (_indexTask >= _indexForShow && IsSetFinished == false)
            {
                _indexTask = 0;

                // After 3 s the rewards page opens, and its callback clears saved progress and
                // hides the parts.
                NavigateToRewardsPage(TimeSpan.FromSeconds(3), 2, null, () =>
                {
                    OptionsProvider.FormingProgress = 0;
                    ContainerParts.SetActive(false);
                });

                return;
            }

            // The set is not done yet, so the buttons are shown and the Next button is hinted.
            SetButtonsVisible(true);
            InitTapHint();
        }

        private void SetButtonsVisible(bool visible)
        {
            NextButton.gameObject.SetActive(visible);
            PrevButton.gameObject.SetActive(visible);
        }
    }
}

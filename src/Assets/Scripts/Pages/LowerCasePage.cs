/*
 * Runs the raft-building game: five letter timbers spawn at shuffled spots, the child drags them
 * onto the raft, and a finished raft sets off the cat and raft animations before the next round.
 * Pointer events drive OnPointerManipulation, which picks up a timber, moves it with the active
 * pointer and hands it to CheckTimber on release, where RaftController decides whether it snaps. A
 * repeating drag hint demonstrates the first unsnapped timber; it stops on each pickup and
 * restarts after each drop. Rounds are counted in _indexTask and, unless the set is finished,
 * saved as LowerCaseProgress until IndexForShow rounds lead to the rewards page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.HandHint.Drag;
using Assets.FenvilorLib.Unity3D.Input;
using Assets.FenvilorLib.Unity3D.NGUI.Input;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using Assets.FenvilorLib.Unity3D.NGUI.ProgressTools;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using letters.Scripts.Pages.LowerCase;

namespace letters.Scripts.Pages
{
	public class LowerCasePage : LettersGamePageBase
	{
		/// <summary>
		/// Timbers of the current round in creation order; index i matches both the letter index
		/// and the raft slot labelled by InitRaft.
		/// </summary>
		private readonly List<global::letters.Scripts.Pages.LowerCase.Timber> _logsList = new List<global::letters.Scripts.Pages.LowerCase.Timber>();

		private const int AmountParts = 5;

		/// <summary>
		/// Rounds per reward cycle; also the number of progress bar items.
		/// </summary>
		public int IndexForShow = 3;

		public PointerManipulationReporter PointerManipulationReporter;

		public UIPanel Panel;

		public global::letters.Scripts.Pages.LowerCase.RaftController RaftController;

		public global::letters.Scripts.Pages.LowerCase.RaftAnimation RaftAnimation;

		public global::letters.Scripts.Pages.LowerCase.Timber LogPrefab;

		public UnityEngine.Transform ContainerParts;

		public global::letters.Scripts.Pages.LowerCase.LowerCaseCat Cat;

		/// <summary>
		/// Spawn points for the timbers, shuffled on entry and before each new round; timber i uses
		/// entry i.
		/// </summary>
		public UnityEngine.Vector2[] PositionsPart;

		public ProgressBar ProgressBar;

		public DragHandHint DragHint;

		/// <summary>
		/// Base depth for spawned timbers; each timber is placed two levels above the one before
		/// it.
		/// </summary>
		private int _startDepth = -12;

		private int _indexTask;

		private int _completeTimbers;

		private global::letters.Scripts.Pages.LowerCase.Timber _hintTimber;

		private RepeatHint _repeatHint;

		private List<char> _lettersList;

		private global::letters.Scripts.Pages.LowerCase.Timber _activeTimber;

		/// <summary>
		/// Id of the pointer that grabbed _activeTimber; other pointers are ignored until it is
		/// released.
		/// </summary>
		private int _indexOfActiveTouch;

		private UnityEngine.Camera _camera;

		public LowerCasePage()
		{
		}

		protected override void InitPage()
		{
			base.InitPage();
			this._camera = UnityEngine.Camera.main;
			// Wires the round flow: RaftCollected starts the cat animation, the cat's MoveDownRaft
			// and Complete events drive the raft animation, and the raft's WaiteNewLevel event
			// schedules the next round or the reward.
			this.RaftAnimation.WaiteNewLevel += new System.Action(() => this.StartCoroutine(this.WaiteNewLevel()));
			this.Cat.MoveDownRaft += new System.Action(() => this.RaftAnimation.MoveDown());
			this.Cat.Complete += new System.Action(() => {
				// Counts a finished round. For example, with IndexForShow 3 and saved progress 2
				// this makes 3, the voice prompt below is skipped, and PauseNewLevel will go to
				// the rewards page.
				this._indexTask = this._indexTask + 1;
				if (!this.IsSetFinished)
				{
					((Application)global::Assets.FenvilorLib.Unity3D.Application.EntryPointBase.Current).AppOptions.LowerCaseProgress = this._indexTask;
				}
				this.ProgressBar.FillProgress(this._indexTask, true);
				if (this._indexTask < this.IndexForShow)
				{
					this.StartCoroutine(this.PlayNewRaftSounds());
				}
				this.RaftAnimation.Move();
			});
		}

		public override void OnNavigatedTo(object arg)
		{
			base.OnNavigatedTo(arg);
			ListExtendedMethods.Shuffle<UnityEngine.Vector2>(this.PositionsPart);
			this.ProgressBar.gameObject.SetActive(!this.IsSetFinished);
            // Saved progress from a completed cycle is reset, so the bar and the counter start
            // from 0 again.
            if (this.OptionsProvider.LowerCaseProgress >= this.IndexForShow)
            {
                this.OptionsProvider.LowerCaseProgress = 0;
            }
            this.PointerManipulationReporter.Manipulated += new ManipulatedEventHandler(this.OnPointerManipulation);
		    // When the set is finished, progress is neither restored nor saved: _indexTask starts
		    // at 0 and the reward branch of PauseNewLevel is never taken.
		    this._indexTask = (!this.IsSetFinished ? this.OptionsProvider.LowerCaseProgress : 0);
		    this.MediaPlayer.PlaySound("Acts/LowerCase/river_ambience", 0.3f, false, true);
			this.RaftAnimation.SetStartPosition();
			this.Panel.clipping = UIDrawCall.Clipping.None;
			this._activeTimber = null;
		}

		public override void OnNavigatedToCompleted()
		{
			base.OnNavigatedToCompleted();
			this.PrepareNewTask();
			this.InitTimbersAndRaft();
			this.ProgressBar.ItemsCount = this.IndexForShow;
			this.ProgressBar.DrawProgressItems();
			if (!this.IsSetFinished)
			{
				this.ProgressBar.FillProgress(this.OptionsProvider.LowerCaseProgress, false);
			}
			else
			{
				this.ProgressBar.ItemsCount = 0;
				this.ProgressBar.DestroyProgress();
			}
			this.StartCoroutine(this.WaitBeforeTask());
			this.InitDragHint(System.TimeSpan.FromSeconds(2));
		}

		public override void OnNavigatedFrom()
		{
			// Removing a newly created delegate works because delegates compare equal by target
			// and method.
			this.PointerManipulationReporter.Manipulated -= new ManipulatedEventHandler(this.OnPointerManipulation);
			this.RaftAnimation.StopMove();
			this.StopAllCoroutines();
			base.OnNavigatedFrom();
		}

		protected override string GetGameName()
		{
			return "Lower Case";
		}

		public override void OnNavigatedFromCompleted()
		{
			this.DestroyTimbers();
			this.RaftAnimation.StopMove();
			base.OnNavigatedFromCompleted();
		}

		private void InitDragHint(System.TimeSpan firstInterval)
		{
			// Handlers are cleared first so that a finished raft leaves the hint with no pickup or
			// release callbacks.
			this.DragHint.Onpressed = null;
			this.DragHint.Unpressed = null;
			if (this._completeTimbers >= this._logsList.Count)
			{
				return;
			}
		    // The hint always demonstrates the first unsnapped timber in creation order.
		    this._hintTimber = this._logsList.Find((Timber a) => !a.IsSnapped);

            // Start and target are captured now, so each replay starts from where the timber was
            // when the hint was set up.
            UnityEngine.Vector3 localPosition = this._hintTimber.transform.localPosition;
			UnityEngine.Vector2 correctPositionFromLetter = this.RaftController.GetCorrectPositionFromLetter(this.OptionsProvider.IsBabyMode, this._hintTimber.Letter);
			this.DragHint.Onpressed = new System.Action(() => this._hintTimber.StartAnimation(false));
			this.DragHint.Unpressed = new System.Action(() => this._hintTimber.StartAnimation(true));
			// Each timer callback re-initialises and plays the drag hint; the first run is
			// scheduled with firstInterval, which is 2 s at round start and 7 s after a drop.
			this._repeatHint = new RepeatHint(base.gameObject, TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(7), 100, () => {
                this.DragHint.Init(localPosition, correctPositionFromLetter, TimeSpan.FromSeconds(1), this._hintTimber.transform, true, TimeSpan.FromSeconds(0.5), true);
				this.DragHint.Play();
			    return TimeSpan.FromSeconds(5);
			});
			this._repeatHint.StartWithFirstInterval(firstInterval);
		}

		private void StopDragHint()
		{
			// Nothing to stop if no hint timber has been chosen.
			if (this._hintTimber == null)
			{
				return;
			}
			if (this._repeatHint != null)
			{
				UnityEngine.Object.Destroy(this._repeatHint.Timer);
				this._repeatHint.Stop();
			}
			this.DragHint.Stop();
		}

		private void OnPointerManipulation(object sender, System.Collections.Generic.List<Pointer> pointers)
		{
			// No timber is held, so look for an unsnapped timber under any pointer that is
			// pressing or moving.
			if (this._activeTimber == null)
			{
				foreach (Pointer pointer in from p in pointers
				where p.Action == PointerActionEnum.Down || p.Action == PointerActionEnum.Move
				select p)
				{
					UnityEngine.Vector3 worldPoint = this._camera.ScreenToWorldPoint(pointer.Position);
	
                    // A timber counts as touched only if its collider is the single collider
                    // OverlapPoint reports at the pointer's world point.
                    letters.Scripts.Pages.LowerCase.Timber touchedTimber = this._logsList.Find((letters.Scripts.Pages.LowerCase.Timber a) => a.IsSnapped == false && a.Collider == UnityEngine.Physics2D.OverlapPoint(worldPoint));
					if (touchedTimber == null)
					{
						continue;
					}
					// If the hint timber is no longer at its spawn point, it is put back with a
					// release animation before the child's pickup goes ahead.
					if (this._hintTimber != null && this._hintTimber != this._activeTimber)
					{
						this.StopDragHint();
						if (this._hintTimber.transform.localPosition != (UnityEngine.Vector3) this._hintTimber.StartPosition)
						{
							this._hintTimber.transform.localPosition = this._hintTimber.StartPosition;
							this._hintTimber.StartAnimation(true);
						}
						this._hintTimber = null;
					}
					else
					{
						this.StopDragHint();
					}
					// A timber that is still animating is not Movable and cannot be grabbed,
					// though the hint has already been stopped.
					if (touchedTimber.Movable)
					{
						this._activeTimber = touchedTimber;
						this._indexOfActiveTouch = pointer.Id;
						this._activeTimber.StartAnimation(false);
					}
				}
			}
			else
			{
                // While a timber is held, only the pointer that grabbed it counts; events without
                // that pointer are ignored.
                Pointer activePointer = pointers.FirstOrDefault(p => p.Id == this._indexOfActiveTouch);
				if (activePointer == null)
				{
					return;
				}
				if (activePointer.Action == PointerActionEnum.Up)
				{
					CheckTimber();
				}
				else
				{
					UnityEngine.Vector3 worldPoint = this._camera.ScreenToWorldPoint(activePointer.Position);
					// Sets the world position straight from the pointer; CheckTimber later reads
					// the resulting local position.
					this._activeTimber.transform.position = worldPoint;
				}
			}
		}

		private System.Collections.IEnumerator WaitBeforeTask()
		{
			yield return new UnityEngine.WaitForSeconds(1f);
            // The spoken instruction is skipped in baby mode.
            if (!this.OptionsProvider.IsBabyMode)
			{
			    this.MediaPlayer.PlaySound("Acts/LowerCase/Raft_1", false);
			}
		}

		private void PrepareNewTask()
		{
			this._completeTimbers = 0;
			this.RaftAnimation.StopMove();
			this.RaftAnimation.SetStartPosition();
			this.Cat.Init();
			this.RaftController.ClearRaft();
			this._lettersList = global::letters.Scripts.Pages.ActiveLetters.GetLettersList(this.OptionsProvider.CurrentLettersSet);
			// Pads the letter list toward the five timbers needed: a, b, c becomes a, b, c, a, b,
			// and a, b, c, d becomes a, b, c, d, a.
			if (this._lettersList.Count <= 3)
			{
				this._lettersList.Add(this._lettersList[0]);
				this._lettersList.Add(this._lettersList[1]);
			}
			else
			{
				this._lettersList.Add(this._lettersList[0]);
			}
			// Old timbers are destroyed last, after the raft, the cat and the letters have been
			// reset.
			this.DestroyTimbers();
		}

		private void DestroyTimbers()
		{
			foreach (letters.Scripts.Pages.LowerCase.Timber timber in this._logsList)
			{
				UnityEngine.Object.Destroy(timber.gameObject);
			}
			this._logsList.Clear();
		}

		private void InitTimbersAndRaft()
		{
			int depth = this._startDepth;
			for (int i = 0; i < AmountParts; i++)
			{
				// Depth is raised before each call, giving -10, -8, -6, -4 and -2, so later
				// timbers draw above earlier ones.
				this.CreateTimber(i, depth = depth + 2);
				// Raft slot i shows the letter of timber i, so in letter mode each timber has a
				// matching slot.
				this.RaftController.InitRaft(this.OptionsProvider.IsBabyMode, i, this._logsList[i].Letter);
			}
		}

		private void CreateTimber(int index, int depth)
		{
			letters.Scripts.Pages.LowerCase.Timber timber = UnityEngine.Object.Instantiate<letters.Scripts.Pages.LowerCase.Timber>(this.LogPrefab);
			if (timber == null)
			{
				return;
			}
			timber.Init(this.ContainerParts, this.PositionsPart[index], this._lettersList[index].ToString());
			timber.SetDepth(depth);
			this._logsList.Add(timber);
		}

		private void RaftCollected()
		{
			this.StopDragHint();
			// Also cancels any pending voice coroutines of the round before the cat animation
			// starts.
			this.StopAllCoroutines();
			this.Cat.StartAnimation();
		}

		private System.Collections.IEnumerator WaiteNewLevel()
		{
			yield return new UnityEngine.WaitForSeconds(1f);
			this.StartCoroutine(this.PauseNewLevel());
		}

		private System.Collections.IEnumerator PauseNewLevel()
		{
			// The reward comes only when the cycle is complete and progress is being tracked; its
			// callback resets both the counter and the saved progress.
			if (this._indexTask == this.IndexForShow && !this.IsSetFinished)
			{
				this.NavigateToRewardsPage(System.TimeSpan.Zero, 4, new System.Action(() => this._indexTask = this.OptionsProvider.LowerCaseProgress = 0), null);
				yield break;
			}
			else
			{
				// Otherwise a new round starts after 2 s with freshly shuffled spawn points.
				yield return new UnityEngine.WaitForSeconds(2f);
				ListExtendedMethods.Shuffle<UnityEngine.Vector2>(this.PositionsPart);
				this.PrepareNewTask();
				this.InitTimbersAndRaft();
				this.InitDragHint(System.TimeSpan.FromSeconds(2));
				yield break;
			}
		}

		private System.Collections.IEnumerator PlayNewRaftSounds()
		{
		    // Plays only on rounds that do not end a cycle, starting 4 s after the cat's Complete
		    // event.
		    yield return new UnityEngine.WaitForSeconds(4f);
			this.MediaPlayer.PlaySound("Acts/LowerCase/Raft_4_1", false);
			yield return new UnityEngine.WaitForSeconds(1f);
			this.MediaPlayer.PlaySound("Acts/LowerCase/Raft_4_2", false);
		}

		private void CheckTimber()
		{
		    // Baby mode accepts any slot within range, while letter mode needs the matching letter
		    // and records the slot index.
		    bool isCorrectPosition = this.OptionsProvider.IsBabyMode ? this.RaftController.CheckAnyPossiblePosition(this._activeTimber.transform.localPosition) : this.RaftController.CheckCorrectPosition(this._activeTimber);
			// CheckPassed checks again that the first slot in range of the drop is still empty.
			if (isCorrectPosition && this.RaftController.CheckPassed(this._activeTimber.transform.localPosition))
			{
				if (!this.OptionsProvider.IsBabyMode)
				{
					if (this.RaftController.Passed[this.RaftController.CorrectPositionIndex])
					{
						return;
					}
					this.RaftController.SetCorrectPosition(this._activeTimber);
				}
				else
				{
					this.RaftController.SetAnyPosition(this._activeTimber);
					// In baby mode a sound under BigLetters/, picked by CheckPrefix for the
					// timber's letter, also plays.
					this.MediaPlayer.PlaySound(string.Concat("BigLetters/", this.CheckPrefix(this._activeTimber.Letter)), false);
				}
				this.MediaPlayer.PlaySound("Acts/LowerCase/timber_install", false);
				this._completeTimbers++;
				// Five snapped timbers complete the raft.
				if (this._completeTimbers >= AmountParts)
				{
					this.RaftCollected();
				}
			}
			else
			{
				// Rejected drop: the timber jumps back to its spawn point and plays the release
				// animation.
				this._activeTimber.transform.localPosition = this._activeTimber.StartPosition;
				this._activeTimber.StartAnimation(true);
			}
			this._activeTimber = null;
			// Every drop restarts the hint, with a first delay of 7 s instead of the 2 s used at
			// round start.
			this.InitDragHint(System.TimeSpan.FromSeconds(7));
		}
	}
}

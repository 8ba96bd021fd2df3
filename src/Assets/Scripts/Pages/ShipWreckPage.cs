/*
 * Runs a two-phase letter game with four coins, each carrying a letter sprite. In the first phase
 * the player drags coins, which must first be lit by the flash, onto the trunk in letter order,
 * and each correct coin settles into a bottom slot. Once four are laid, the trunk opens and the
 * player drags each slotted coin into it. OnPointerManipulation drives both phases and shares
 * _activeCoin, _activeLetterIndex and _allCoinsFound with CheckCurrentTask, OpenTrunk and
 * CheckTrunk. Each coin dropped into the chest advances the progress bar. After the last coin,
 * OnTaskComplete either opens the rewards page or starts a new task two seconds later.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Input;
using Assets.FenvilorLib.Unity3D.Layout;
using Assets.FenvilorLib.Unity3D.NGUI.Input;
using Assets.FenvilorLib.Unity3D.NGUI.Layout;
using Assets.FenvilorLib.Unity3D.NGUI.ProgressTools;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using Assets.FenvilorLib.Unity3D.Timer;
using letters.Scripts.Pages.ShipWreck;
using UnityEngine;
using Random = UnityEngine.Random;

namespace letters.Scripts.Pages
{
	public class ShipWreckPage : LettersGamePageBase
	{
		/// <summary>
		/// Number of coins dealt per task. It is also the progress bar's item count and the number
		/// of coins dropped into the chest before the rewards page is reached.
		/// </summary>
		private const int IndexForShow = 4;
	    
		public PointerManipulationReporter PointerManipulationReporter;
		public FlashController FlashController;
		public TrunkController TrunkController;
		public HintController HintController;
		public GameObject ContainerBubble;
		public Scaler Scaler;
		public List<Coin> Coins = new List<Coin> ();
		public List<UnityEngine.Transform> BottomCoinsPositions;
		public List<UnityEngine.Transform> EnableCoinsPositions;
		public ProgressBar ProgressBar;

		/// <summary>
		/// Maps the help-voice index to the one PlayTaskSound uses next time: 1 and 2 alternate,
		/// and 8, 9 and 10 rotate. Indexes 5 and 6 have no entry, so they stay until another method
		/// changes them.
		/// </summary>
		private readonly Dictionary<int, int> _nextHelpSound = new Dictionary<int, int>
		{
			{1, 2},
			{2, 1},
			{8, 9},
			{9, 10},
			{10, 8},    
		};

		/// <summary>
		/// Picks which Ship_ voice line PlayTaskSound plays. It is set to 5 after the first correct
		/// coin, to 6 when the trunk opens, and to 8 or 9 when a chest is completed.
		/// </summary>
		private int _helpSoundIndex;
		private int _indexCoins;
		private int _indexTask;

		/// <summary>
		/// Count of coins laid in slots in the current task; added to _startLetterIndex, it gives
		/// the letter the next coin must match.
		/// </summary>
		private int _activeLetterIndex;
		private int _startLetterIndex;

		/// <summary>
		/// Pointer id that grabbed _activeCoin; later events are read only from this pointer.
		/// </summary>
		private int _indexOfActiveTouch;
		private Coin _activeCoin;

		private List<char> _lettersList = new List<char>();

		private float _scaleCoeff;
		/// <summary>
		/// Offset from the pointer to the coin at grab time, added on each move so the coin does
		/// not jump under the finger.
		/// </summary>
		private Vector2 _dragAndDropDelta;
		/// <summary>
		/// False while coins are being laid in slots and true once the fourth is laid. It lifts the
		/// flash requirement and switches drops from the trunk check to the target check.
		/// </summary>
		private bool _allCoinsFound;

		public override void OnNavigatedTo(object arg)
		{
			base.OnNavigatedTo(arg);

			// The progress bar is hidden when the set is already finished.
			ProgressBar.gameObject.SetActive(!IsSetFinished);
			_allCoinsFound = false;

			// Counts coins dropped into the chest across all tasks of this visit, so it is reset
			// here and not in GetNewTask.
			_indexTask = 0;
			PointerManipulationReporter.Manipulated += OnPointerManipulation;
			MediaPlayer.PlayBackgroundMusic("Sounds/BackgroundMusic/SnipWrecSound", true);
			MediaPlayer.PlayUnderwaterSound();
		}

		public override void OnNavigatedToCompleted()
		{
			base.OnNavigatedToCompleted();

			_helpSoundIndex = 1;

			// The scaler's x scale serves as one factor for converting screen positions and
			// scaling coin moves.
			_scaleCoeff = Scaler.transform.localScale.x;

			// The callback passed here stops any running hint.
			FlashController.Init(_scaleCoeff, delegate
			{
				HintController.StopHint();
			});
			// Once the flash has moved, the hint moves it to half a unit below the first coin and
			// animates that coin toward its slot.
			FlashController.StartMoveFlash(delegate
			{
				var coin = Coins[0];
				var from = FlashController.View.transform.position;
				var to = new Vector2(coin.transform.position.x, coin.transform.position.y - 0.5f);
				HintController.MoveFlash(from, to, FlashController.View.transform);
				HintController.StartCoinToSlotHint(coin.StartPosition, coin.TargetPosition, coin, () => coin.Up(), () => coin.Down());
			});

			GetNewTask();

			// The bar gets one item per coin; a finished set clears and destroys it again.
			ProgressBar.ItemsCount = IndexForShow;
			ProgressBar.DrawProgressItems();

			if (IsSetFinished)
			{
				ProgressBar.ItemsCount = 0;
				ProgressBar.DestroyProgress();
			}

			// init bubble and light
			BubbleFactory.InitWithLight(ContainerBubble, gameObject, 700f, 20);
		}

		public override void OnNavigatedFrom()
		{
			// Unsubscribing before the base call keeps pointer events from reaching the page after
			// it leaves.
			PointerManipulationReporter.Manipulated -= OnPointerManipulation;
            StopAllCoroutines();
			base.OnNavigatedFrom();
		}

		public override void OnNavigatedFromCompleted()
		{
			BubbleFactory.Clear();
			base.OnNavigatedFromCompleted();
		}

		protected override string GetGameName()
		{
			return "Snip Wreck";
		}

		private void OnPointerManipulation(object sender, List<Pointer> pointers)
		{
			// Only pressed or moving pointers can grab a coin.
			var activePointers = pointers.Where(p => p.Action == PointerActionEnum.Down || p.Action == PointerActionEnum.Move).ToArray();
			if (_activeCoin == null)
			{
				// While the flash itself is in focus, no coin can be grabbed.
				if (FlashController.IsFlashOnFocus)
				{
					return;
				}

				foreach (var pointer in activePointers)
				{
					var position = GetScaledCentredPosition(pointer);

					// Takes the first unsnapped coin near the pointer; the pointer id is recorded
					// even when no coin is found.
					var coin = Coins.Where(a => !a.IsSnapped).FirstOrDefault(a => a.IsNearly(position));
					_indexOfActiveTouch = pointer.Id;
				    if (coin != null)
			        {
			            // In the first phase a coin can be grabbed only inside the flash's light;
			            // after the trunk opens, any coin can be grabbed.
			            if (FlashController.CheckLightArea(coin.transform) || _allCoinsFound)
			            {
			                _activeCoin = coin;
			                // Flash manipulation is turned off while a coin is held and turned
			                // back on when it is released.
			                FlashController.ManipulateEnable = false;
			                _dragAndDropDelta = (Vector2)coin.transform.localPosition - position;

			                MediaPlayer.PlaySound("Acts/ShipWreck/coinGrab");
			                _activeCoin.Up();
			                HintController.StopHint();
			            }
			        }
				}
				return;
			}

			// Events that lack the holding pointer are ignored until it comes back.
			var activePointer = pointers.FirstOrDefault(p => p.Id == _indexOfActiveTouch);

			if (activePointer == null)
			{
				return;
			}

			if (activePointer.Action == PointerActionEnum.Up)
			{
				FlashController.ManipulateEnable = true;
				// In the first phase only, a drop near the trunk is accepted when the coin matches
				// the next expected letter, upper-cased and compared with the sprite name; baby
				// mode accepts any coin. Example: with letters a, b, c, d and two coins laid, only
				// the coin named "C" snaps.
				if (TrunkController.IsNearly(_activeCoin.transform) && !_allCoinsFound)
				{
					if (_lettersList[_activeLetterIndex + _startLetterIndex].ToString().ToUpper() == _activeCoin.View.spriteName ||
						OptionsProvider.IsBabyMode)
					{
						FlashController.ManipulateEnable = true;
						MediaPlayer.PlaySound("Acts/ShipWreck/coin_install");
						_activeCoin.SnapOnTargetPosition();
						CheckCurrentTask(_activeCoin.View.spriteName);
						_activeCoin = null;
						return;
					}
				}

				// Any other release returns the coin to StartPosition. In the second phase this is
				// its slot, so a missed drop goes back there.
				_activeCoin.transform.localPosition = _activeCoin.StartPosition;
				_activeCoin.Down();
                _activeCoin = null;
				return;
			}
			
			// In the second phase a coin counts as dropped as soon as a move brings it near its
			// target (the trunk), without waiting for release.
			if (_activeCoin.IsNearlyToTargetPosition(_activeCoin.transform.localPosition, _activeCoin.TargetPosition) && _allCoinsFound)
            {
                _activeCoin.IsSnapped = true;
                CheckTrunk();
                return;
            }

			_activeCoin.MoveTo(GetScaledCentredPosition(activePointer) + _dragAndDropDelta, _scaleCoeff);
		}

		private Vector2 GetScaledCentredPosition(Pointer pointer)
		{
			// Converts pixels to coordinates centred on the screen and divides by the scale.
			// Example: on a 1024×768 screen, pointer (612, 484) with factor 2 gives (100, 100) / 2
			// = (50, 50).
			return ((Vector2) pointer.Position - Stretch.ScreenSize * 0.5f)/ _scaleCoeff;
		}

		private void GetNewTask()
		{
            _allCoinsFound = false;
            _indexCoins = _activeLetterIndex = 0;
			// The letter list is reloaded from the current set at every task.
			_lettersList = ActiveLetters.GetLettersList(OptionsProvider.CurrentLettersSet);

			// With three letters or fewer, the character after the last one is appended, e.g. a,
			// b, c becomes a, b, c, d, so four coins can be filled.
			if (_lettersList.Count <= 3)
			{
				var nextLetter = _lettersList[_lettersList.Count - 1];
				nextLetter++;
				_lettersList.Add(nextLetter);
			}

			// Trunk sprite 1 is shown at task start, 2 when it opens and 3 when the task is
			// complete.
			TrunkController.SetTrunkSprite(1);
			_startLetterIndex = 0;
			InitCoins();

			if (_helpSoundIndex == -1)
			{
				_helpSoundIndex = 1;
				PlayTaskSound();
			}
			else
			{
				PlayTaskSound();
			}
		}

		private void InitCoins()
		{
			// The copy is shuffled, and each pick is removed from it. Because index i is read
			// after i earlier removals, the picks are shuffled entries 0, 2, 4 and 6, which needs
			// at least seven positions.
			var coinsPositionList = new List<UnityEngine.Transform>(EnableCoinsPositions);
			coinsPositionList.Shuffle();

			for (int i = 0; i < IndexForShow; i++)
			{
				var coinPosition = coinsPositionList[i];
				// Coin i gets letter i in upper case and bottom slot i as its target.
				Coins[i].View.spriteName = _lettersList[i + _startLetterIndex].ToString().ToUpper();
				Coins[i].gameObject.SetActive(true);
				Coins[i].transform.localPosition = coinPosition.localPosition;

				Coins [i].StartPosition = coinPosition.localPosition;
				Coins[i].SetTargetPosition(BottomCoinsPositions[i].localPosition, true);
				coinsPositionList.Remove(coinPosition);
			}
		}

		private void CheckCurrentTask(string letter)
		{
			_activeLetterIndex++;

			// The slot becomes the coin's new start and the trunk its target, preparing the second
			// phase.
			_activeCoin.StartPosition = _activeCoin.transform.localPosition;
			_activeCoin.SetTargetPosition(TrunkController.Trunk.localPosition, false);

			// Baby mode speaks the letter just placed; otherwise only the first correct coin of a
			// task plays Ship_5.
			if (OptionsProvider.IsBabyMode)
			{
                MediaPlayer.PlaySound("BigLetters/" + CheckPrefix(letter));
			}
			else if (_activeLetterIndex == 1)
			{
			    MediaPlayer.PlaySound("Acts/ShipWreck/Ship/Ship_5");
			    _helpSoundIndex = 5;
			}

		    // The fourth laid coin opens the trunk.
		    if (_activeLetterIndex == IndexForShow)
			{
				OpenTrunk();
			}
		}

		/// <summary>
		/// Called with the coin just dropped in: hides it, adds it to progress and completes the
		/// task once as many coins as Coins holds are in.
		/// </summary>
		private void CheckTrunk()
		{
		    if (_activeCoin == null)
		    {
		        return;
		    }

			_indexTask++;
			ProgressBar.FillProgress(_indexTask, true);

			MediaPlayer.PlaySound("Acts/ShipWreck/coin_drop_into_chest");

			_activeCoin.gameObject.SetActive(false);
		    _activeCoin = null;
            _indexCoins ++;

			FlashController.ManipulateEnable = true;

			if (_indexCoins < Coins.Count)
			{
				return;
			}

			OnTaskComplete();
		}

		private void OpenTrunk()
		{
            // The flag changes at once, while the trunk sprite, sounds and hint follow one second
            // later.
            _allCoinsFound = true;
			var dt = gameObject.AddComponent<DispatcherTimer>();
			dt.Interval = System.TimeSpan.FromSeconds(1);
			dt.Tick += delegate 
			{
				TrunkController.SetTrunkSprite(2);
				MediaPlayer.PlaySound("Acts/ShipWreck/chest_open");
				MediaPlayer.PlaySound("Acts/ShipWreck/Ship/Ship_6");

				foreach (var coin in Coins)
				{
					coin.DefaultDepth = 18;
					// Clearing IsSnapped lets the grab search find the slotted coins again.
					coin.IsSnapped = false;
				}

				var activeCoin = Coins[0];
				_helpSoundIndex = 6;
				// The hint shows the first coin moving from its slot to the trunk.
				HintController.MoveCoinToTrunk(activeCoin.StartPosition, activeCoin.TargetPosition, activeCoin, () => activeCoin.Up(), () => activeCoin.Down()); 
				_activeCoin = null;
			};
			dt.Begin ();
		}

		private void OnTaskComplete()
		{
			TrunkController.SetTrunkSprite(3);
			MediaPlayer.PlaySound("Acts/ShipWreck/chest_complete");
			// Random.Range with ints excludes the upper bound, so this yields 8 or 9.
			_helpSoundIndex = Random.Range(8, 10);

			// The rewards page follows once four coins in total are in the chest, unless the set
			// is finished; otherwise a new task starts after two seconds.
			if (_indexTask >= IndexForShow && !IsSetFinished)
			{
				NavigateToRewardsPage(System.TimeSpan.FromSeconds(2), 6);
			}
			else
			{
				var dt = gameObject.AddComponent<DispatcherTimer>();
				dt.Interval = System.TimeSpan.FromSeconds(2);
				dt.Tick += delegate { GetNewTask(); };
				dt.Begin();
			}
		}

		private void PlayTaskSound()
		{
		    if (OptionsProvider.IsBabyMode)
		    {
                // Baby mode plays only Ship_4 and leaves the index unchanged.
                MediaPlayer.PlaySoundsLine(new[] { "Acts/ShipWreck/Ship/Ship_" + 4 });
		    }
		    else
		    {
		        // Indexes 5 and 6 are played alone and are not advanced.
		        if (_helpSoundIndex == 6 || _helpSoundIndex == 5)
		        {
		            MediaPlayer.PlaySound("Acts/ShipWreck/Ship/Ship_" + _helpSoundIndex);
		            return;
		        }

		        string letterSound = GetLetterSound();

		        // Below 3, the line is Ship_1 or Ship_2, then Ship_3, then the letter; above 7, it
		        // is Ship_8 to Ship_10, then Ship_11, then the letter.
		        if (_helpSoundIndex < 3)
		        {
		            MediaPlayer.PlaySoundsLine(new[]
                    {
                        "Acts/ShipWreck/Ship/Ship_" + _helpSoundIndex,
                        "Acts/ShipWreck/Ship/Ship_" + 3,
                        letterSound
                    });
		        }

		        if (_helpSoundIndex > 7)
		        {
		            MediaPlayer.PlaySoundsLine(new[]
                    {
                        "Acts/ShipWreck/Ship/Ship_" + _helpSoundIndex,
                        "Acts/ShipWreck/Ship/Ship_" + 11,
                        letterSound
                    });
		        }

		        // Example: index 1 plays Ship_1, Ship_3 and the letter, then becomes 2 for the
		        // next task.
		        if (_nextHelpSound.ContainsKey(_helpSoundIndex))
		        {
		            _helpSoundIndex = _nextHelpSound[_helpSoundIndex];
		        }
		    }
           
		}

		private string GetLetterSound()
		{
			// The letter the next coin must match.
			var letter = _lettersList[_activeLetterIndex + _startLetterIndex];
			return "BigLetters/" + CheckPrefix(letter.ToString());
		}
	}
}

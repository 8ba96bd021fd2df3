/*
 * Tracks the five snap slots on the raft and decides whether a dropped timber may lock into one of
 * them. Slot positions, fill flags and beam depths all share the slot index 0–4, and the top and
 * bottom letter sprite arrays are read with that same index. The page labels each slot with
 * InitRaft, then on each drop asks CheckCorrectPosition or CheckAnyPossiblePosition together with
 * CheckPassed, and finally snaps with SetCorrectPosition or SetAnyPosition. In letter mode
 * CheckCorrectPosition must run first, because it stores the CorrectPositionIndex that
 * SetCorrectPosition reads; ClearRaft empties all slots between rounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace letters.Scripts.Pages.LowerCase
{
	public class RaftController : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Half-width of the square snap zone around each slot, in local units; see IsNearly.
		/// </summary>
		private const float Near = 80f;

		/// <summary>
		/// Local positions of the five slots from left to right, 145–150 units apart on the line y
		/// = -250.
		/// </summary>
		private readonly List<UnityEngine.Vector2> _correctPositions;

		public UISprite[] TopLettersSprites;

		public UISprite[] BottomLettersSprites;

		/// <summary>
		/// One flag per slot, set once a timber has snapped there and cleared only by ClearRaft.
		/// </summary>
		public bool[] Passed;

		/// <summary>
		/// Slot found by the last successful CheckCorrectPosition; it is stale otherwise, so read
		/// it only right after that call returns true.
		/// </summary>
		public int CorrectPositionIndex;

		/// <summary>
		/// Sorting depth per slot; a snapped timber is drawn one level below its slot's value, so
		/// slot 0 gets -20 and slot 4 gets -12, and slots further right draw over those to their
		/// left.
		/// </summary>
		private readonly int[] _beamDepth;

		public RaftController()
		{
			List<UnityEngine.Vector2> correctPositions = new List<UnityEngine.Vector2>();
			correctPositions.Add(new UnityEngine.Vector2(-815f, -250f));
			correctPositions.Add(new UnityEngine.Vector2(-665f, -250f));
			correctPositions.Add(new UnityEngine.Vector2(-515f, -250f));
			correctPositions.Add(new UnityEngine.Vector2(-370f, -250f));
			correctPositions.Add(new UnityEngine.Vector2(-225f, -250f));
			this._correctPositions = correctPositions;
			this.Passed = new bool[] {
				false,
				false,
				false,
				false,
				false
			};
			this._beamDepth = new int[] {
				-19,
				-17,
				-15,
				-13,
				-11
			};
		}

		/// <summary>
		/// Shows the slot's letter on both sprites, using the "&lt;letter&gt;_small" sprite at
		/// depth -24 so it sits behind every snapped timber; in baby mode both are hidden because
		/// any timber fits any slot.
		/// </summary>
		public void InitRaft(bool isBabyMode, int index, string letter)
		{
			UISprite bottomSprite = this.BottomLettersSprites[index];
			UISprite topSprite = this.TopLettersSprites[index];
			if (!isBabyMode)
			{
				bottomSprite.enabled = true;
				topSprite.enabled = true;
				bottomSprite.spriteName = letter + "_small";
				bottomSprite.color = new UnityEngine.Color32(255, 255, 255, 255);
				bottomSprite.depth = -24;
				topSprite.spriteName = letter + "_small";
				topSprite.color = new UnityEngine.Color32(255, 255, 255, 255);
				topSprite.depth = -24;
			}
			else
			{
				bottomSprite.enabled = false;
				topSprite.enabled = false;
			}
		}

		/// <summary>
		/// Picks the slot the drag hint should point at: in letter mode the first unfilled slot
		/// whose top sprite starts with letter, in baby mode the first unfilled slot. If none
		/// qualifies, a random slot is returned so the hint still has a target.
		/// </summary>
		public UnityEngine.Vector2 GetCorrectPositionFromLetter(bool isBabyMode, string letter)
		{
			if (!isBabyMode)
			{
				int i = 0;
				while (i < this._correctPositions.Count)
				{
					// The first character of the sprite name is the letter itself, since InitRaft
					// names the sprite letter + "_small".
					if (this.TopLettersSprites[i].spriteName[0].ToString() != letter || this.Passed[i])
					{
						i++;
					}
					else
					{
						return this._correctPositions[i];
					}
				}
			}
			else
			{
				int i = 0;
				while (i < this._correctPositions.Count)
				{
					if (this.Passed[i])
					{
						i++;
					}
					else
					{
						return this._correctPositions[i];
					}
				}
			}
			return this._correctPositions[UnityEngine.Random.Range(0, this._correctPositions.Count)];
		}

		/// <summary>
		/// Accepts only a slot that is within snap range, carries the timber's letter and is still
		/// empty; the first such slot from left to right wins, and its index is stored.
		/// </summary>
		public bool CheckCorrectPosition(letters.Scripts.Pages.LowerCase.Timber timber)
		{
			for (int i = 0; i < this._correctPositions.Count; i++)
			{
				if (RaftController.IsNearly(timber.transform.localPosition, this._correctPositions[i]) && timber.Labels[0].spriteName == this.GetLetter(i) && !this.Passed[i])
				{
					this.CorrectPositionIndex = i;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Uses the index stored by CheckCorrectPosition, marks that slot as filled and flags the
		/// timber so it can no longer be picked up.
		/// </summary>
		public void SetCorrectPosition(letters.Scripts.Pages.LowerCase.Timber timber)
		{
			timber.transform.localPosition = this._correctPositions[this.CorrectPositionIndex];
			timber.SetDepth(this._beamDepth[this.CorrectPositionIndex] - 1);
			this.Passed[this.CorrectPositionIndex] = true;
			timber.IsSnapped = true;
		}

		/// <summary>
		/// Snaps to the first slot, from left to right, within range of the timber, whatever its
		/// letter; the page uses this in baby mode after CheckAnyPossiblePosition.
		/// </summary>
		public void SetAnyPosition(letters.Scripts.Pages.LowerCase.Timber timber)
		{
			UnityEngine.Vector3 timberPosition = timber.transform.localPosition;
		    Vector2 nearPosition = this._correctPositions.Find((UnityEngine.Vector2 a) => RaftController.IsNearly(timberPosition, a));

            int positionIndex = this._correctPositions.IndexOf(nearPosition);
			timber.transform.localPosition = nearPosition;
			timber.SetDepth(this._beamDepth[positionIndex] - 1);
			this.Passed[positionIndex] = true;
			timber.IsSnapped = true;
		}

		public void ClearRaft()
		{
			for (int i = 0; i < this.Passed.Length; i++)
			{
				this.Passed[i] = false;
			}
		}

		public bool CheckAnyPossiblePosition(UnityEngine.Vector2 position)
		{
			return this._correctPositions.Any((UnityEngine.Vector2 a) => RaftController.IsNearly(position, a));
		}

		/// <summary>
		/// True only when the point lies strictly inside the 160×160 square centred on the slot.
		/// Example: for slot (-815, -250), x = -740 is inside because -740 &lt; -735, while x =
		/// -735 is not.
		/// </summary>
		private static bool IsNearly(UnityEngine.Vector2 position, UnityEngine.Vector2 correctPosition)
		{
			return (position.x <= correctPosition.x - Near || position.x >= correctPosition.x + Near || position.y <= correctPosition.y - Near ? false : !(position.y >= correctPosition.y + Near));
		}

		/// <summary>
		/// Finds the first slot within range of position and returns true when that slot is still
		/// empty.
		/// </summary>
		public bool CheckPassed(UnityEngine.Vector2 position)
		{
		    Vector2 nearPosition = this._correctPositions.Find((UnityEngine.Vector2 a) => RaftController.IsNearly(position, a));

            int positionIndex = this._correctPositions.IndexOf(nearPosition);
			return !this.Passed[positionIndex];
		}

		private string GetLetter(int index)
		{
			return this.TopLettersSprites[index].spriteName[0].ToString();
		}
	}
}

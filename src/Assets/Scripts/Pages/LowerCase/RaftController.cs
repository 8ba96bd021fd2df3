using System;
using System.Collections.Generic;
using System.Linq;
using NGUI.Scripts.UI;
using UnityEngine;

namespace letters.Scripts.Pages.LowerCase
{
	public class RaftController : UnityEngine.MonoBehaviour
	{
		private const float Near = 80f;

		private readonly List<UnityEngine.Vector2> _correctPositions;

		public NGUI.Scripts.UI.UISprite[] TopLettersSprites;

		public NGUI.Scripts.UI.UISprite[] BottomLettersSprites;

		public bool[] Passed;

		public int CorrectPositionIndex;

		private readonly int[] _beamDepth;

		public RaftController()
		{
			List<UnityEngine.Vector2> list = new List<UnityEngine.Vector2>();
			list.Add(new UnityEngine.Vector2(-815f, -250f));
			list.Add(new UnityEngine.Vector2(-665f, -250f));
			list.Add(new UnityEngine.Vector2(-515f, -250f));
			list.Add(new UnityEngine.Vector2(-370f, -250f));
			list.Add(new UnityEngine.Vector2(-225f, -250f));
			this._correctPositions = list;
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

		public void InitRaft(bool isBabyMode, int index, string letter)
		{
			NGUI.Scripts.UI.UISprite uISprite = this.BottomLettersSprites[index];
			NGUI.Scripts.UI.UISprite uISprite1 = this.TopLettersSprites[index];
			if (!isBabyMode)
			{
				uISprite.enabled = true;
				uISprite1.enabled = true;
				uISprite.spriteName = letter + "_small";
				uISprite.color = new UnityEngine.Color32((byte)255, (byte)255, (byte)255, (byte)255);
				uISprite.depth = -24;
				uISprite1.spriteName = letter + "_small";
				uISprite1.color = new UnityEngine.Color32((byte)255, (byte)255, (byte)255, (byte)255);
				uISprite1.depth = -24;
			}
			else
			{
				uISprite.enabled = false;
				uISprite1.enabled = false;
			}
		}

		public UnityEngine.Vector2 GetCorrectPositionFromLetter(bool isBabyMode, string letter)
		{
			if (!isBabyMode)
			{
				int num = 0;
				while (num < this._correctPositions.Count)
				{
					if (this.TopLettersSprites[num].spriteName[0].ToString() != letter || this.Passed[num])
					{
						num++;
					}
					else
					{
						return this._correctPositions[num];
					}
				}
			}
			else
			{
				int num1 = 0;
				while (num1 < this._correctPositions.Count)
				{
					if (this.Passed[num1])
					{
						num1++;
					}
					else
					{
						return this._correctPositions[num1];
					}
				}
			}
			return this._correctPositions[UnityEngine.Random.Range(0, this._correctPositions.Count)];
		}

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

		public void SetCorrectPosition(letters.Scripts.Pages.LowerCase.Timber timber)
		{
			timber.transform.localPosition = this._correctPositions[this.CorrectPositionIndex];
			timber.SetDepth(this._beamDepth[this.CorrectPositionIndex] - 1);
			this.Passed[this.CorrectPositionIndex] = true;
			timber.IsSnapped = true;
		}

		public void SetAnyPosition(letters.Scripts.Pages.LowerCase.Timber timber)
		{
			UnityEngine.Vector3 vector3 = timber.transform.localPosition;
		    Vector2 vector2 = this._correctPositions.Find((UnityEngine.Vector2 a) => RaftController.IsNearly(vector3, a));

            int num = this._correctPositions.IndexOf(vector2);
			timber.transform.localPosition = vector2;
			timber.SetDepth(this._beamDepth[num] - 1);
			this.Passed[num] = true;
			timber.IsSnapped = true;
		}

		public void ClearRaft()
		{
			for (int i = 0; i < (int)this.Passed.Length; i++)
			{
				this.Passed[i] = false;
			}
		}

		public bool CheckAnyPossiblePosition(UnityEngine.Vector2 position)
		{
			return this._correctPositions.Any((UnityEngine.Vector2 a) => RaftController.IsNearly(position, a));
		}

		private static bool IsNearly(UnityEngine.Vector2 position, UnityEngine.Vector2 correctPosition)
		{
			return (position.x <= correctPosition.x - 80f || position.x >= correctPosition.x + 80f || position.y <= correctPosition.y - 80f ? false : !(position.y >= correctPosition.y + 80f));
		}

		public bool CheckPassed(UnityEngine.Vector2 position)
		{
		    Vector2 vector2 = this._correctPositions.Find((UnityEngine.Vector2 a) => RaftController.IsNearly(position, a));

            int num = this._correctPositions.IndexOf(vector2);
			return !this.Passed[num];
		}

		private string GetLetter(int index)
		{
			return this.TopLettersSprites[index].spriteName[0].ToString();
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Application;
using NGUI.Scripts.UI;
using UnityEngine;

namespace letters.Scripts.Pages.LowerCase
{
	public class Timber : UnityEngine.MonoBehaviour
	{
		public NGUI.Scripts.UI.UISprite View;

		public UnityEngine.BoxCollider2D Collider;

		public List<NGUI.Scripts.UI.UISprite> Labels;

		public UnityEngine.Vector2 StartPosition;

        private string _letter;

		public bool IsSnapped;

		public bool Movable;

        public string Letter
        {
            get { return _letter; }
            private set
            {
                _letter = value;
                Labels[0].spriteName = _letter;
                Labels[1].spriteName = _letter;
            }
        }

        public Timber()
		{
		}

		public void Init(UnityEngine.Transform parent, UnityEngine.Vector2 position, string label)
		{
			this.Movable = true;
			this.Letter = label;
			base.transform.parent = parent;
			base.transform.localScale = new UnityEngine.Vector3(1.2f, 1.2f);
			letters.Scripts.Pages.LowerCase.Timber timber = this;
			UnityEngine.Vector3 vector3 = position;
			base.transform.localPosition = vector3;
			timber.StartPosition = vector3;
		}

		public void StartAnimation(bool backAnimation)
		{
			base.StopAllCoroutines();
			base.StartCoroutine(this.Animate(backAnimation));
		}

		private System.Collections.IEnumerator Animate(bool backAnimation)
		{
			this.Movable = false;
		    ((Application)global::Assets.FenvilorLib.Unity3D.Application.EntryPointBase.Current)
		        .AppMediaPlayer.PlaySound("Acts/LowerCase/timber_grab", false);

			int depth;
			if (!backAnimation)
			{
				letters.Scripts.Pages.LowerCase.Timber timber = this;
				depth = timber.View.depth + 15;
				timber.View.depth = depth;
				this.SetDepth(depth);
			}
			string[] strArray = new string[] { "Timber_2", "Timber_3" };
			List<UnityEngine.Vector3> vector3 = new List<UnityEngine.Vector3>();
			vector3.Add(new UnityEngine.Vector3(35f, 360f, 20f));
			vector3.Add(new UnityEngine.Vector3(35f, 360f, 47f));
			List<UnityEngine.Vector3> vector31 = vector3;
			List<UnityEngine.Vector2> vector21 = new List<UnityEngine.Vector2>();
			vector21.Add(new UnityEngine.Vector2(-160f, -70f));
			vector21.Add(new UnityEngine.Vector2(-110f, -110f));
			List<UnityEngine.Vector2> vector22 = vector21;
			vector21 = new List<UnityEngine.Vector2>();
			vector21.Add(new UnityEngine.Vector2(200f, 85f));
			vector21.Add(new UnityEngine.Vector2(160f, 160f));
			List<UnityEngine.Vector2> vector23 = vector21;
			int[] numArray = new int[] { 512, 399 };
			int[] numArray1 = new int[] { 280, 391 };
			if (backAnimation)
			{
				strArray = new string[] { "Timber_2", "Timber_1_2" };
				vector3 = new List<UnityEngine.Vector3>();
				vector3.Add(new UnityEngine.Vector3(35f, 360f, 20f));
				vector3.Add(new UnityEngine.Vector3(35f, 360f, 347f));
				vector31 = vector3;
				vector21 = new List<UnityEngine.Vector2>();
				vector21.Add(new UnityEngine.Vector2(-160f, -70f));
				vector21.Add(new UnityEngine.Vector2(-200f, 30f));
				vector22 = vector21;
				vector21 = new List<UnityEngine.Vector2>();
				vector21.Add(new UnityEngine.Vector2(200f, 85f));
				vector21.Add(new UnityEngine.Vector2(160f, -20f));
				vector23 = vector21;
				numArray = new int[] { 512, 528 };
				numArray1 = new int[] { 280, 137 };
			}
			for (int i = 0; i < (int)strArray.Length; i++)
			{
				yield return new UnityEngine.WaitForSeconds(0.07f);
				this.View.spriteName = strArray[i];
				this.View.width = numArray[i];
				this.View.height = numArray1[i];
				this.Labels[0].transform.eulerAngles = vector31[i];
				this.Labels[1].transform.eulerAngles = vector31[i];
				this.Labels[0].transform.localPosition = vector22[i];
				this.Labels[1].transform.localPosition = vector23[i];
			}
			if (backAnimation)
			{
				letters.Scripts.Pages.LowerCase.Timber timber1 = this;
				depth = timber1.View.depth - 15;
				timber1.View.depth = depth;
				this.SetDepth(depth);
			}
			base.StartCoroutine(this.EnableTimberMove());
		}

		private System.Collections.IEnumerator EnableTimberMove()
		{
			yield return new UnityEngine.WaitForSeconds(0.2f);
			this.Movable = true;
			base.StopAllCoroutines();
		}

		public void SetDepth(int depth)
		{
			this.View.depth = depth;
			foreach (NGUI.Scripts.UI.UISprite label in this.Labels)
			{
				label.depth = depth + 1;
			}
		}
	}
}

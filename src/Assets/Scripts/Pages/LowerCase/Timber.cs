/*
 * A draggable log that carries one letter on two labels. The page creates it with Init, which
 * stores the spawn point so a rejected drop can send it back there. It plays a short sprite-swap
 * animation through StartAnimation(false) on pickup and StartAnimation(true) on release. While
 * that animation runs Movable is false, and it becomes true again 0.2 s after the last frame; the
 * raft sets IsSnapped when the timber locks into a slot.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Application;
using UnityEngine;

namespace letters.Scripts.Pages.LowerCase
{
	public class Timber : UnityEngine.MonoBehaviour
	{
		public UISprite View;

		public UnityEngine.BoxCollider2D Collider;

		public List<UISprite> Labels;

		public UnityEngine.Vector2 StartPosition;

        private string _letter;

		public bool IsSnapped;

		/// <summary>
		/// Cleared while an animation runs; the page picks up a timber only when this is true.
		/// </summary>
		public bool Movable;

        /// <summary>
        /// Setting the letter also writes it as the sprite name of the first two labels, so Labels
        /// needs at least two entries.
        /// </summary>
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
			// Scale and position are set after reparenting, so both are relative to the new
			// parent.
			base.transform.localScale = new UnityEngine.Vector3(1.2f, 1.2f);
			base.transform.localPosition = position;
			this.StartPosition = position;
		}

		/// <summary>
		/// Stops any running animation or re-enable delay first, so a release during a pickup
		/// animation replaces it and the two never run at once.
		/// </summary>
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

			// Pickup raises the view and the labels by 15 depth levels so the held timber draws
			// above the others; the release path lowers them by 15 after its frames, which
			// restores the earlier depth.
			int depth;
			if (!backAnimation)
			{
				depth = this.View.depth + 15;
				this.View.depth = depth;
				this.SetDepth(depth);
			}
			// Two frames, 0.07 s apart: pickup shows Timber_2 then Timber_3, and release shows
			// Timber_2 then Timber_1_2. Each frame sets the sprite size and the angle and local
			// position of both labels from the arrays at the same index.
			string[] spriteNames = new string[] { "Timber_2", "Timber_3" };
			List<UnityEngine.Vector3> labelAngles = new List<UnityEngine.Vector3>();
			labelAngles.Add(new UnityEngine.Vector3(35f, 360f, 20f));
			labelAngles.Add(new UnityEngine.Vector3(35f, 360f, 47f));
			List<UnityEngine.Vector2> positions = new List<UnityEngine.Vector2>();
			positions.Add(new UnityEngine.Vector2(-160f, -70f));
			positions.Add(new UnityEngine.Vector2(-110f, -110f));
			List<UnityEngine.Vector2> firstLabelPositions = positions;
			positions = new List<UnityEngine.Vector2>();
			positions.Add(new UnityEngine.Vector2(200f, 85f));
			positions.Add(new UnityEngine.Vector2(160f, 160f));
			List<UnityEngine.Vector2> secondLabelPositions = positions;
			int[] spriteWidths = new int[] { 512, 399 };
			int[] spriteHeights = new int[] { 280, 391 };
			if (backAnimation)
			{
				spriteNames = new string[] { "Timber_2", "Timber_1_2" };
				labelAngles = new List<UnityEngine.Vector3>();
				labelAngles.Add(new UnityEngine.Vector3(35f, 360f, 20f));
				labelAngles.Add(new UnityEngine.Vector3(35f, 360f, 347f));
				positions = new List<UnityEngine.Vector2>();
				positions.Add(new UnityEngine.Vector2(-160f, -70f));
				positions.Add(new UnityEngine.Vector2(-200f, 30f));
				firstLabelPositions = positions;
				positions = new List<UnityEngine.Vector2>();
				positions.Add(new UnityEngine.Vector2(200f, 85f));
				positions.Add(new UnityEngine.Vector2(160f, -20f));
				secondLabelPositions = positions;
				spriteWidths = new int[] { 512, 528 };
				spriteHeights = new int[] { 280, 137 };
			}
			for (int i = 0; i < spriteNames.Length; i++)
			{
				yield return new UnityEngine.WaitForSeconds(0.07f);
				this.View.spriteName = spriteNames[i];
				this.View.width = spriteWidths[i];
				this.View.height = spriteHeights[i];
				this.Labels[0].transform.eulerAngles = labelAngles[i];
				this.Labels[1].transform.eulerAngles = labelAngles[i];
				this.Labels[0].transform.localPosition = firstLabelPositions[i];
				this.Labels[1].transform.localPosition = secondLabelPositions[i];
			}
			if (backAnimation)
			{
				depth = this.View.depth - 15;
				this.View.depth = depth;
				this.SetDepth(depth);
			}
			// Movable stays false until EnableTimberMove finishes, so after a release the timber
			// cannot be picked up again for about 0.34 s (two 0.07 s frames plus 0.2 s).
			base.StartCoroutine(this.EnableTimberMove());
		}

		private System.Collections.IEnumerator EnableTimberMove()
		{
			yield return new UnityEngine.WaitForSeconds(0.2f);
			this.Movable = true;
			base.StopAllCoroutines();
		}

		/// <summary>
		/// Labels always sit one level above the view. The raft calls this to put a snapped timber
		/// at its slot depth, which also replaces the +15 pickup offset.
		/// </summary>
		public void SetDepth(int depth)
		{
			this.View.depth = depth;
			foreach (UISprite label in this.Labels)
			{
				label.depth = depth + 1;
			}
		}
	}
}

/*
 * Drives one reward piece: Init puts it at its start slot or its end slot, MoveTo keeps a dragged
 * position inside the screen, and the press handlers lift it above other pieces and then drop it
 * at EndPosition.
 */
using Assets.FenvilorLib.Unity3D.Animations;
using UnityEngine;

namespace letters.Scripts.Pages.Rewards
{
	public class RewardPart : MonoBehaviour
	{
		public UITexture View;
		public BoxCollider BoxCollider;
		public GameObject Group;
		public GameObject GroupBack;
		public Vector3 StartPosition;
		public Vector3 EndPosition;
		public int Depth;


		public void Init(bool active, bool show)
		{
			if (active)
			{
				GroupBack.SetActive(false);
				BoxCollider.enabled = false;
				gameObject.transform.localPosition = StartPosition;
				Group.SetActive(true);
				gameObject.SetActive(true);
			}
			else
			{
				gameObject.transform.localPosition = EndPosition;
				Group.SetActive(false);
				gameObject.SetActive(show);
			}
		}

		/// <summary>
		/// The screen size is divided by scaleCoeff to get local units, and the limits keep the
		/// View's edges on screen: a 1024x768 area with a 200x100 view gives limits of 412 and 334,
		/// so (500, -400) becomes (412, -334).
		/// </summary>
		public void MoveTo(Vector2 newPosition, float scaleCoeff)
		{
            var screenSize = Assets.FenvilorLib.Unity3D.Layout.Stretch.ScreenSize / scaleCoeff;
            var maxWidth = ((screenSize.x - View.width) / 2);
			var maxHeight = ((screenSize.y - View.height)/ 2);
			if (newPosition.x < -maxWidth)
			{
				newPosition.x = -maxWidth;
			}
			if (newPosition.y < -maxHeight)
			{
				newPosition.y = -maxHeight;
			}
			if (newPosition.x > maxWidth)
			{
				newPosition.x = maxWidth;
			}
			if (newPosition.y > maxHeight)
			{
				newPosition.y = maxHeight;
			}
			transform.localPosition = newPosition;
		}

		public void OnPressDown()
		{
			View.depth = 30;
			if (GroupBack != null)
			{
				GroupBack.SetActive(true);
			}
			if (Group.activeSelf)
			{
				Group.SetActive(false);
			}
		}
		public void OnPressUp()
		{
			Init(false, true);
			View.depth = Depth;
		}
	}
}

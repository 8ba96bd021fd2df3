/*
 * Scrolls the water texture sideways by shifting its UV rectangle each frame in proportion to
 * elapsed time and ScrollSpeed.
 */
using UnityEngine;

namespace letters.Scripts.Pages.LowerCase
{
	public class WaterController : UnityEngine.MonoBehaviour
	{
		public UITexture Texture;

		public float ScrollSpeed = 20f;

		public WaterController()
		{
		}

		private void Update()
		{
			float offsetX = UnityEngine.Time.time * -this.ScrollSpeed;
			this.Texture.uvRect = new UnityEngine.Rect(offsetX, 0f, 1f, 1f);
		}
	}
}

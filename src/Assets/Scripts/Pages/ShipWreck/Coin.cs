/*
 * Draggable coin sprite that remembers a start and a target slot, hit-tests points against its own
 * bounds, clamps drags to the screen and snaps into place. Callers move it with MoveTo, test drops
 * with IsNearlyToTargetPosition and then call SnapOnTargetPosition; Up and Down switch its draw
 * depth while it is carried or released.
 */
using UnityEngine;
using Assets.FenvilorLib.Unity3D.Layout;


namespace letters.Scripts.Pages.ShipWreck
{
    public class Coin : MonoBehaviour
    {
        public UISprite View;
        public Vector2 StartPosition;
        public Vector2 TargetPosition;
        public bool IsSnapped;

        /// <summary>
        /// Overwritten with 14 in OnEnable, so the initial 13 does not survive enabling.
        /// </summary>
        public int DefaultDepth = 13;

        /// <summary>
        /// Vertical offset that SetTargetPosition subtracts by default.
        /// </summary>
        private int _bottomShift = 470;

        /// <summary>
        /// Each enable restores the resting depth and marks the coin as unsnapped.
        /// </summary>
        private void OnEnable()
        {
            DefaultDepth = 14;
            View.depth = DefaultDepth;
            IsSnapped = false;
        }

        public void SetTargetPosition(Vector2 position, bool needToShift = true)
        {
            // Example: position (200, 600) gives a target of (200, 130) when shifting, or stays
            // (200, 600) when needToShift is false.
            TargetPosition = new Vector2(position.x, needToShift ? position.y - _bottomShift : position.y);
        }

        /// <summary>
        /// Hit test against the sprite's box centred on its local position; left and bottom edges
        /// are exclusive, right and top inclusive, so for width 100 at x 0 the point's x must lie
        /// in (-50, 50].
        /// </summary>
        public bool IsNearly(Vector2 position)
        {
            Vector3 pos = transform.localPosition;

            float height = View.height * 0.5f;
            float width = View.width * 0.5f;
            float leftEdge = pos.x - width;
            float bottomEdge = pos.y - height;
            float rightEdge = pos.x + width;
            float upEdge = pos.y + height;

            return leftEdge < position.x && bottomEdge < position.y && position.x <= rightEdge && position.y <= upEdge;
        }
        
        
        public bool IsNearlyToTargetPosition(Vector2 position, Vector2 correctPosition)
        {
            // Square window 300 wide centred on correctPosition, edges excluded; for
            // correctPosition (0, 0), (149, -149) passes and (150, 0) fails.
            int epsilon = 150;

            if (position.x > correctPosition.x - epsilon && 
                position.x < correctPosition.x + epsilon && 
                position.y > correctPosition.y - epsilon &&
                position.y < correctPosition.y + epsilon)
            {
                return true;
            }
            
            return false;
        }

        public void MoveTo(Vector2 newPosition, float scaleCoeff)
        {
            // Screen size converted into this UI's coordinates by dividing by the scale factor.
            Vector2 screenSize = Stretch.ScreenSize / scaleCoeff;

            Vector2 position = newPosition;

            // Largest centre offset that keeps the whole sprite on screen; for a 1920-wide screen,
            // scale 1 and a 200-wide sprite, x is clamped to ±860.
            float halfXMax = (screenSize.x - View.width) * 0.5f;
            float halfYMax = (screenSize.y - View.height) * 0.5f;

            if (position.x < -halfXMax)
            {
                position.x = -halfXMax;
            }
            if (position.y < -halfYMax)
            {
                position.y = -halfYMax;
            }

            if (position.x > halfXMax)
            {
                position.x = halfXMax;
            }
            if (position.y > halfYMax)
            {
                position.y = halfYMax;
            }

            transform.localPosition = position;
        }

        public void SnapOnTargetPosition()
        {
            // Places the coin exactly on the stored target and raises its depth to 18 so it draws
            // above resting coins.
            transform.localPosition = TargetPosition;
            IsSnapped = true;

            View.depth = 18;
        }
        
        

        public void Up()
        {
            // Depth 19 draws a carried coin above both snapped and resting ones.
            View.depth = 19;
        }

        public void Down()
        {
            // Returns to the resting depth set in OnEnable.
            View.depth = DefaultDepth;
        }
    }
}

/*
 * Gives a letter piece its geometry: a hit test on its own rectangle, a closeness test against a
 * target point, a move clamped to the screen, and a snap to TargetPosition that sets IsSnapped.
 */
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Layout;
using UnityEngine;
using EasingFunction = Assets.FenvilorLib.Unity3D.Animations.EasingFunction;

namespace letters.Scripts.Pages.Forming {
    public class LetterPiece : MonoBehaviour {
        #region Fields

        public bool IsSnapped;
        public UITexture View;
        public Vector2 TargetPosition;

        #endregion

        /// <summary>
        /// The rectangle is centred on localPosition and sized by View, with exclusive left and
        /// bottom edges and inclusive right and top edges; with pos (100, 0) and a 60x40 view, x
        /// must lie in (70, 130] and y in (-20, 20].
        /// </summary>
        public bool IsNearly(Vector2 position) {
            var pos = transform.localPosition;
            var heightHalf = View.height * 0.5f;
            var widthHalf = View.width * 0.5f;
            var left = pos.x - widthHalf;
            var down = pos.y - heightHalf;
            var right = pos.x + widthHalf;
            var up = pos.y + heightHalf;
            return left < position.x && down < position.y &&
            position.x <= right && position.y <= up;
        }

        /// <summary>
        /// Checks the passed position, not the piece's own, with strict comparisons on both axes:
        /// for correctPosition (300, 0), an x of 349 passes and 350 fails in normal mode, while the
        /// 100-unit margin in baby mode accepts 350.
        /// </summary>
        public bool IsNearlyToTargetPosition(Vector2 position, Vector2 correctPosition) {
            const int PIECE_SIZE = 50;
            var isBabyMode = EntryPoint.Current.AppOptions.IsBabyMode;
            var pieceSize = isBabyMode ? 2 * PIECE_SIZE : PIECE_SIZE;
            var left = position.x > correctPosition.x - pieceSize;
            var right = position.x < correctPosition.x + pieceSize;
            var top = position.y < correctPosition.y + pieceSize;
            var bot = position.y > correctPosition.y - pieceSize;
            if (left && right && top && bot) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clamps the centre so the whole view stays on screen around a centred origin, with the
        /// screen size divided by scaleCoeff to give local units; a 1024-wide screen, coefficient 1
        /// and a 200-wide view keep x within ±412.
        /// </summary>
        public void MoveTo(Vector2 newPosition, float scaleCoeff) {
            var screenSize = Stretch.ScreenSize / scaleCoeff;
            var newPos = newPosition;
            var horizMax = (screenSize.x - View.width) * 0.5f;
            var vertMax = (screenSize.y - View.height) * 0.5f;
            if (newPos.x < -horizMax) {
                newPos.x = -horizMax;
            }
            if (newPos.y < -vertMax) {
                newPos.y = -vertMax;
            }
            if (newPos.x > horizMax) {
                newPos.x = horizMax;
            }
            if (newPos.y > vertMax) {
                newPos.y = vertMax;
            }
            transform.localPosition = newPos;
        }

        public void SnapOnTargetPosition() {
            transform.localPosition = TargetPosition;
            IsSnapped = true;
            // Depth 5 is higher than the depth 1 that LetterBuilder gives the letter texture.
            View.depth = 5;
        }
    }
}

/*
 * Gives the screen's pixel size as a Vector2, read anew on each access.
 */
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Layout
{
    public static class Stretch
    {
        // the screen's size in pixels
        public static Vector2 ScreenSize
        {
            get { return new Vector2(Screen.width, Screen.height); }
        }
    }
}

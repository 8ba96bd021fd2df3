using System;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Pages
{
    /// <summary>
    /// A button: raises Click when NGUI reports a click on its object.
    /// </summary>
    public class UIButtonSimpleBase : MonoBehaviour
    {
        public event EventHandler Click;

        protected virtual void OnClick()
        {
            RaiseClick();
        }

        protected void RaiseClick()
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }
    }
}

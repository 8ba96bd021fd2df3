using Assets.FenvilorLib.Unity3D.Popup;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.NGUI.Popup
{
    /// <summary>
    /// A pop-up with an image (PopUpWidget) and a yes and a cancel button; whoever opens it wires the buttons.
    /// </summary>
    public class SimpleImagePopUp : PopUpBase
    {
        public GameObject YesButton;
        public GameObject CancelButton;
        public GameObject PopUpWidget;
    }
}

// Stand-in for NGUI's UIPanel (NGUI): the container whose widgets are drawn together, clipped as its clipping says
// (no drawing).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField]
    private UIDrawCall.Clipping _clipping = UIDrawCall.Clipping.None;

    public UIDrawCall.Clipping clipping
    {
        get { return _clipping; }
        set { _clipping = value; }
    }
}

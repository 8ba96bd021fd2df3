// Stand-in for NGUI's UIEventListener (NGUI): a component that turns the OnPress message NGUI sends to an object into
// a delegate call.
using System;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void BoolDelegate(GameObject go, bool state);

    [NonSerialized]
    public BoolDelegate onPress;

    // the object's listener, added if it has none
    public static UIEventListener Get(GameObject go)
    {
        var listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    private void OnPress(bool isPressed)
    {
        if (onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }
}

// Stand-in for NGUI's UIDrawCall (NGUI): only its Clipping modes, which panels name.
public static class UIDrawCall
{
    public enum Clipping
    {
        /// <summary>
        /// NGUI has further modes, such as SoftClip.
        /// </summary>
        None
    }
}

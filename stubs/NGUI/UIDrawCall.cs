// Stand-in for NGUI's UIDrawCall (NGUI): only its Clipping modes, which panels name.
namespace NGUI.Scripts.Internal
{
    public static class UIDrawCall
    {
        public enum Clipping
        {
            None
        }
    }
}

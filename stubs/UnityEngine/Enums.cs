// Stand-in for UnityEngine.KeyCode and UnityEngine.SendMessageOptions (Unity engine): the keys the game reads, and SendMessage's receiver rule.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}

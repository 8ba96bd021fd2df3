using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Strip
{
    // Marks an object as an item of a strip (see StripManager).
    public class StripItem : MonoBehaviour
    {
    }
}

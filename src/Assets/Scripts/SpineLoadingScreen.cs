using UnityEngine;

namespace letters.Scripts
{
    /// <summary>
    /// The loading screen shown between pages: the prefab's root, beside its Spine animation
    /// and the ResourcesLoaderSettingsNGUI that loads its images.
    /// </summary>
    public class SpineLoadingScreen : MonoBehaviour
    {
    }
}

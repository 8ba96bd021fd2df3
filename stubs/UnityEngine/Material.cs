// Stand-in for UnityEngine.Material (Unity engine): the texture and tint a renderer would draw with. The host makes
// one with the parameterless constructor (Unity makes them from a shader or in the editor).
namespace UnityEngine
{
    public class Material : Object
    {
        public Material()
        {
            color = Color.white;
        }

        public Texture mainTexture { get; set; }

        public Color color { get; set; }
    }
}

// Stand-in for Anima2D's SpriteMesh (an asset, a blank placeholder known by its name) and
// SpriteMeshInstance (the renderer that shows one, with its tint).
using UnityEngine;

namespace Anima2D
{
    public class SpriteMesh : Object
    {
    }

    public class SpriteMeshInstance : Component
    {
        public SpriteMesh spriteMesh;
        public Color color = Color.white;
    }
}

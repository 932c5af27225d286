// Stand-in for the Anima2D package: a sprite-mesh renderer component that draws nothing.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMeshInstance : Renderer
    {
        public Color color { get; set; } = Color.white;
    }
}

// Stand-in for SuperTiled2Unity's overhead sorters: they keep their sorting offset, nothing is drawn.
using UnityEngine;

namespace SuperTiled2Unity
{
    public class OverheadSorterStatic : MonoBehaviour
    {
        public int offset;
    }

    public class OverheadSorterDynamic : MonoBehaviour
    {
        public float offset;
        public void SetOffset(float offset) { this.offset = offset; }
    }
}

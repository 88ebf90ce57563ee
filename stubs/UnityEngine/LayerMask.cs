// Stands in for the Unity engine: UnityEngine.LayerMask, a bit mask of layers that converts to int.
namespace UnityEngine {
    public struct LayerMask {
        internal int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
    }
}

// Stand-in for the FxPro bloom effect: only its material, which keeps the floats set on it.
namespace FxProNS
{
    public static class BloomHelper
    {
        public static UnityEngine.Material Mat { get; } = new UnityEngine.Material("Bloom");
    }
}

// Stand-in for UnityEngine.ParticleSystem (Unity 5 API): settings recorded, nothing emitted.
namespace UnityEngine {

  public class ParticleSystem : Component {
    public Color startColor { get; set; } = Color.white;
    public int maxParticles { get; set; } = 1000;
    public float emissionRate { get; set; } = 10;
  }

}

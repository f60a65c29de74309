// Stand-in for UnityEngine.TextClipping: whether text past its rectangle shows.
namespace UnityEngine {

  public enum TextClipping {
    Overflow,
    Clip
  }

}

// Stand-in for UnityEngine.UI: the project only imports the namespace, so it holds nothing but
// this marker, which makes the namespace exist.
namespace UnityEngine.UI {
  internal static class Namespace {
  }
}

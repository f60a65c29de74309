// Stand-in for the outside plugin ValmirPack: the project only imports its namespace, so it holds
// nothing but this marker, which makes the namespace exist.
namespace ValmirPack {
  internal static class Namespace {
  }
}

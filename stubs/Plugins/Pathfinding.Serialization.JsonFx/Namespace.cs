// Stand-in for the outside plugin Pathfinding.Serialization.JsonFx: the project only imports its
// namespace, so it holds nothing but this marker, which makes the namespace exist.
namespace Pathfinding.Serialization.JsonFx {
  internal static class Namespace {
  }
}

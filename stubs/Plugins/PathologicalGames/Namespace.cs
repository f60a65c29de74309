// Stand-in for the outside plugin PathologicalGames: the project only imports its namespace, so it holds
// nothing but this marker, which makes the namespace exist.
namespace PathologicalGames {
  internal static class Namespace {
  }
}

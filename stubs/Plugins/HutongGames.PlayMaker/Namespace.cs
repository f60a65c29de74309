// Stand-in for the outside plugin HutongGames.PlayMaker: the project only imports its namespace, so it holds
// nothing but this marker, which makes the namespace exist.
namespace HutongGames.PlayMaker {
  internal static class Namespace {
  }
}

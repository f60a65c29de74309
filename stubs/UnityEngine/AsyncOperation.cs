// Stand-in for UnityEngine.AsyncOperation: an engine operation a coroutine can wait for.
namespace UnityEngine {

  public class AsyncOperation : YieldInstruction {
    internal AsyncOperation(bool done) {
      isDone = done;
    }

    public bool isDone { get; internal set; }
  }

}

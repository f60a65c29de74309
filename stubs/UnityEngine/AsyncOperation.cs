// Stand-in for UnityEngine.AsyncOperation: an engine operation a coroutine can wait for.
namespace UnityEngine {

  public class AsyncOperation : YieldInstruction {
    internal AsyncOperation(bool done) {
      isDone = done;
    }

    public bool isDone { get; internal set; }
    public float progress { get { return isDone ? 1 : 0; } }
    public int priority { get; set; }
    public bool allowSceneActivation { get; set; } = true;
  }

}

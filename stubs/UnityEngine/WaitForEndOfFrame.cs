// Stand-in for UnityEngine.WaitForEndOfFrame: resume the coroutine at the end of the frame.
namespace UnityEngine {

  public sealed class WaitForEndOfFrame : YieldInstruction {
  }

}

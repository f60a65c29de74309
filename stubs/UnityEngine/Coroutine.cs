// Stand-in for UnityEngine.Coroutine: a routine the loop steps, with its nested IEnumerators.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

  public sealed class Coroutine : YieldInstruction {
    internal readonly MonoBehaviour owner;
    readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    object wait;
    float resumeAt;
    int frame;
    long tick;
    internal bool done;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
      this.owner = owner;
      stack.Push(routine);
    }

    /// <summary>
    /// Whether what it waits for has come: the next frame for null, the time for WaitForSeconds,
    /// the end of the frame for WaitForEndOfFrame, the end of another coroutine.
    /// </summary>
    internal bool Ready(bool endOfFrame) {
      if (wait is WaitForEndOfFrame) {
        return endOfFrame && tick < PlayerLoop.tick;
      }
      if (endOfFrame) {
        return false;
      }
      if (wait is Coroutine) {
        return ((Coroutine)wait).done;
      }
      if (wait is WaitForSeconds) {
        return frame < Time.frameCount && Time.time >= resumeAt;
      }
      if (wait is AsyncOperation) {
        return frame < Time.frameCount && ((AsyncOperation)wait).isDone;
      }
      return frame < Time.frameCount;
    }

    /// <summary>
    /// Runs the routine to its next yield. A nested IEnumerator runs in its place until it ends;
    /// an exception ends the coroutine and is logged.
    /// </summary>
    internal void Step() {
      while (!done) {
        var top = stack.Peek();
        bool more;
        try {
          more = top.MoveNext();
        } catch (Exception e) {
          done = true;
          Debug.LogException(e);
          return;
        }
        if (done) {
          return;
        }
        if (!more) {
          stack.Pop();
          if (stack.Count == 0) {
            Finish();
            return;
          }
          continue;
        }
        var current = top.Current;
        if (current is IEnumerator) {
          stack.Push((IEnumerator)current);
          continue;
        }
        wait = current;
        frame = Time.frameCount;
        tick = PlayerLoop.tick;
        if (current is WaitForSeconds) {
          resumeAt = Time.time + ((WaitForSeconds)current).seconds;
        }
        return;
      }
    }

    // A coroutine waiting for this one goes on at once, as in Unity.
    void Finish() {
      done = true;
      foreach (var c in PlayerLoop.coroutines.ToArray()) {
        if (!c.done && c.wait == this) {
          c.Step();
        }
      }
    }
  }

}

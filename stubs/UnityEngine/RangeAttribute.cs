// Stand-in for UnityEngine.RangeAttribute: the editor's slider range of a field; no effect here.
using System;

namespace UnityEngine {

  [AttributeUsage(AttributeTargets.Field)]
  public sealed class RangeAttribute : Attribute {
    public readonly float min, max;

    public RangeAttribute(float min, float max) {
      this.min = min;
      this.max = max;
    }
  }

}

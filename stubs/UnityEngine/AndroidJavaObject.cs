// Stand-in for UnityEngine.AndroidJavaObject: a plain device that answers the Java classes the code
// names, with settable answers; any other class or method fails as a missing one does on a device.
using System;
using System.Collections.Generic;

namespace UnityEngine {

  public class AndroidJavaObject : IDisposable {
    /// <summary>
    /// The device's answers, by "class.method".
    /// </summary>
    public static readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>> {
      { "com.renranix.plugin.AmPlugin.Is24HourFormat", args => true }
    };

    readonly string className;

    public AndroidJavaObject(string className, params object[] args) {
      this.className = className;
    }

    public T Call<T>(string methodName, params object[] args) {
      Func<object[], object> answer;
      if (!Answers.TryGetValue(className + "." + methodName, out answer)) {
        throw new InvalidOperationException("java.lang.NoSuchMethodError: " + className + "." + methodName);
      }
      return (T)answer(args);
    }

    public void Dispose() {
    }
  }

}

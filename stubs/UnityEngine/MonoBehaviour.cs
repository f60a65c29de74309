// Stand-in for UnityEngine.MonoBehaviour: the base of scripts, their messages and coroutines.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityEngine {

  /// <summary>
  /// The loop calls a script's messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
  /// OnDestroy) by name, private ones too; coroutines run on the loop's own time.
  /// </summary>
  public class MonoBehaviour : Behaviour {
    [NonSerialized] internal bool awoken, enableSent, started;

    static readonly ConcurrentDictionary<Tuple<Type, string>, MethodInfo> messages = new ConcurrentDictionary<Tuple<Type, string>, MethodInfo>();
    const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// Runs the routine up to its first yield now, then a step a frame after Update. Yield null
    /// (next frame), WaitForSeconds, WaitForEndOfFrame, a Coroutine or a nested IEnumerator.
    /// </summary>
    public Coroutine StartCoroutine(IEnumerator routine) {
      if (routine == null) {
        throw new NullReferenceException("routine is null");
      }
      lock (PlayerLoop.sync) {
        if (owner == null || owner.asset || !owner.activeInHierarchy) {
          Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
          return null;
        }
        var coroutine = new Coroutine(this, routine);
        PlayerLoop.coroutines.Add(coroutine);
        coroutine.Step();
        return coroutine;
      }
    }

    /// <summary>
    /// The parameterless method of that name on the script's class, the most derived
    /// declaration first, public or not; null when the class has none.
    /// </summary>
    static MethodInfo Message(Type type, string name) {
      return messages.GetOrAdd(Tuple.Create(type, name), key => {
        for (var t = key.Item1; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
          var method = t.GetMethod(key.Item2, Declared, null, Type.EmptyTypes, null);
          if (method != null) {
            return method;
          }
        }
        return null;
      });
    }

    /// <summary>
    /// Calls a message if the script has it; an exception is logged, as Unity does, and the
    /// loop goes on. Returns what the method returned (an IEnumerator for a coroutine Start).
    /// </summary>
    internal static object Send(MonoBehaviour script, string message) {
      var method = Message(script.GetType(), message);
      return method == null ? null : Call(script, method, null);
    }

    /// <summary>
    /// SendMessage: a method of that name taking the value, or taking nothing.
    /// </summary>
    internal static bool Receive(MonoBehaviour script, string methodName, object value, bool hasValue) {
      for (var t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
        foreach (var method in t.GetMethods(Declared)) {
          if (method.Name != methodName) {
            continue;
          }
          var parameters = method.GetParameters();
          if (parameters.Length == 0) {
            Call(script, method, null);
            return true;
          }
          if (parameters.Length == 1 && hasValue && (value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value))) {
            Call(script, method, new[] { value });
            return true;
          }
        }
      }
      return false;
    }

    static object Call(MonoBehaviour script, MethodInfo method, object[] args) {
      try {
        return method.Invoke(script, args);
      } catch (TargetInvocationException e) {
        Debug.LogException(e.InnerException ?? e);
        return null;
      }
    }
  }

}

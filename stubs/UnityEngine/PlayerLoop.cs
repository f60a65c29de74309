// The engine's frame loop (not a Unity type): Frame runs one frame, Reset empties the scene.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

  /// <summary>
  /// Driven by the host and the tests. Everything runs on the calling thread, with no threads or
  /// timers of its own; one lock keeps the scene whole if two threads touch it.
  /// </summary>
  public static class PlayerLoop {
    internal static readonly object sync = new object();
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<Tuple<Object, float>> doomed = new List<Tuple<Object, float>>();
    // While above zero, Awake and OnEnable wait: a prefab copy is being built.
    static int suspend;
    static List<Component> waiting;
    // While above zero, new objects are prefab assets.
    internal static int building;
    // Counts the coroutine passes, so a WaitForEndOfFrame yielded at a frame's end waits a frame.
    internal static long tick;

    /// <summary>
    /// One frame: the clock moves a step; Start for scripts that have not started; Update;
    /// coroutines; LateUpdate; the destroys of the frame; coroutines waiting for the
    /// end of the frame.
    /// </summary>
    public static void Frame() {
      lock (sync) {
        Time.Advance();
        RunStarts();
        foreach (var script in behaviours.ToArray()) {
          if (Runs(script)) {
            MonoBehaviour.Send(script, "Update");
          }
        }
        RunCoroutines(false);
        foreach (var script in behaviours.ToArray()) {
          if (Runs(script)) {
            MonoBehaviour.Send(script, "LateUpdate");
          }
        }
        var cameras = Camera.allCameras;
        Array.Sort(cameras, (a, b) => a.depth.CompareTo(b.depth));
        foreach (var camera in cameras) {
          camera.Render();
        }
        RunDestroys();
        RunCoroutines(true);
        RunDestroys();
      }
    }

    /// <summary>
    /// Sends a message with its value to every running script, as Unity sends OnApplicationPause.
    /// </summary>
    public static void Broadcast(string message, object value) {
      lock (sync) {
        foreach (var script in behaviours.ToArray()) {
          if (Runs(script)) {
            MonoBehaviour.Receive(script, message, value, true);
          }
        }
      }
    }

    /// <summary>
    /// Destroys every object of the scene (OnDisable and OnDestroy run), drops coroutines
    /// and pending destroys, and sets the clock, the random seed and the shader
    /// globals back to their start.
    /// </summary>
    public static void Reset() {
      lock (sync) {
        suspend = 0;
        building = 0;
        waiting = null;
        foreach (var go in objects.ToArray()) {
          if (!go.destroyed && go.transform.parent == null) {
            DestroyNow(go);
          }
        }
        foreach (var go in objects) {
          go.destroyed = true;
        }
        objects.Clear();
        behaviours.Clear();
        coroutines.Clear();
        doomed.Clear();
        tick = 0;
        Time.Reset();
        Random.InitState(0);
        Shader.ResetGlobals();
        RenderTexture.active = null;
        RenderTexture.temporaryCount = 0;
        Camera.current = null;
        Camera.renders.Clear();
        Graphics.blits.Clear();
      }
    }

    internal static bool Runs(MonoBehaviour script) {
      return !script.destroyed && script.started && script.enabled && script.owner.activeInHierarchy;
    }

    static void RunStarts() {
      bool any = true;
      while (any) {
        any = false;
        foreach (var script in behaviours.ToArray()) {
          if (script.destroyed || !script.awoken || script.started || !script.enabled || !script.owner.activeInHierarchy) {
            continue;
          }
          script.started = true;
          any = true;
          var routine = MonoBehaviour.Send(script, "Start") as IEnumerator;
          if (routine != null && !script.destroyed && script.owner.activeInHierarchy) {
            script.StartCoroutine(routine);
          }
        }
      }
    }

    static void RunCoroutines(bool endOfFrame) {
      tick++;
      foreach (var c in coroutines.ToArray()) {
        if (!c.done && c.Ready(endOfFrame)) {
          c.Step();
        }
      }
      coroutines.RemoveAll(c => c.done);
    }

    internal static void Schedule(Object target, float delay) {
      lock (sync) {
        doomed.Add(Tuple.Create(target, Time.time + delay));
      }
    }

    static void RunDestroys() {
      while (true) {
        var due = doomed.FindAll(d => d.Item2 <= Time.time);
        if (due.Count == 0) {
          return;
        }
        doomed.RemoveAll(d => d.Item2 <= Time.time);
        foreach (var d in due) {
          DestroyNow(d.Item1);
        }
      }
    }

    internal static void Created(GameObject go) {
      if (!go.asset) {
        objects.Add(go);
      }
    }

    internal static void Added(Component component) {
      var script = component as MonoBehaviour;
      if (script == null || component.owner.asset) {
        return;
      }
      behaviours.Add(script);
      if (suspend > 0) {
        waiting.Add(component);
        return;
      }
      Wake(script);
    }

    static void Wake(MonoBehaviour script) {
      if (!script.destroyed && !script.owner.asset && script.owner.activeInHierarchy) {
        Awaken(script);
        if (script.enabled && script.owner.activeInHierarchy) {
          Enable(script);
        }
      }
    }

    /// <summary>
    /// Runs build with Awake and OnEnable held back, then runs them on every script it added to
    /// an active object, in the order they were added, as Instantiate does once the copy is
    /// whole. With asAsset the objects built are prefab assets, outside the scene.
    /// </summary>
    internal static T Build<T>(Func<T> build, bool asAsset) where T : Object {
      lock (sync) {
        var outer = waiting;
        waiting = new List<Component>();
        suspend++;
        if (asAsset) {
          building++;
        }
        T made;
        List<Component> mine;
        try {
          made = build();
        } finally {
          suspend--;
          if (asAsset) {
            building--;
          }
          mine = waiting;
          waiting = outer;
          if (outer != null) {
            outer.AddRange(mine);
          }
        }
        if (suspend == 0) {
          foreach (var component in mine) {
            Wake((MonoBehaviour)component);
          }
        }
        return made;
      }
    }

    internal static void Awaken(MonoBehaviour script) {
      if (script.awoken || script.destroyed) {
        return;
      }
      script.awoken = true;
      MonoBehaviour.Send(script, "Awake");
    }

    internal static void Enable(MonoBehaviour script) {
      if (script.enableSent || script.destroyed || !script.awoken || suspend > 0 || script.owner.asset) {
        return;
      }
      script.enableSent = true;
      MonoBehaviour.Send(script, "OnEnable");
    }

    internal static void Disable(MonoBehaviour script) {
      if (!script.enableSent) {
        return;
      }
      script.enableSent = false;
      MonoBehaviour.Send(script, "OnDisable");
    }

    internal static void StopCoroutines(MonoBehaviour script) {
      foreach (var c in coroutines) {
        if (c.owner == script) {
          c.done = true;
        }
      }
    }

    /// <summary>
    /// An object came on or went off in the hierarchy: Awake and OnEnable, or OnDisable, on its
    /// scripts and those of its active children.
    /// </summary>
    internal static void ActiveChanged(GameObject go, bool active) {
      if (suspend > 0 || go.asset) {
        return;
      }
      Walk(go.transform, active);
    }

    static void Walk(Transform node, bool active) {
      var go = node.gameObject;
      foreach (var component in go.components.ToArray()) {
        var script = component as MonoBehaviour;
        if (script == null || script.destroyed) {
          continue;
        }
        if (active) {
          Wake(script);
        } else {
          Disable(script);
          StopCoroutines(script);
        }
      }
      foreach (var child in node.children.ToArray()) {
        if (child.gameObject.activeSelf) {
          Walk(child, active);
        }
      }
    }

    /// <summary>
    /// A GameObject goes with its children: OnDisable on the active scripts, OnDestroy on those
    /// that woke, then it leaves its parent and the scene. A component goes alone.
    /// </summary>
    internal static void DestroyNow(Object target) {
      if (target.destroyed) {
        return;
      }
      var go = target as GameObject;
      if (go != null) {
        var nodes = new List<GameObject>();
        Gather(go.transform, nodes);
        if (!go.asset && go.activeInHierarchy) {
          Walk(go.transform, false);
        }
        foreach (var node in nodes) {
          foreach (var component in node.components.ToArray()) {
            var script = component as MonoBehaviour;
            if (script != null && script.awoken && !script.destroyed && !node.asset) {
              MonoBehaviour.Send(script, "OnDestroy");
            }
          }
        }
        go.transform.Detach();
        foreach (var node in nodes) {
          node.destroyed = true;
          objects.Remove(node);
          foreach (var component in node.components) {
            Forget(component);
          }
        }
        return;
      }
      var part = target as Component;
      if (part == null) {
        target.destroyed = true;
        return;
      }
      if (part is Transform) {
        Debug.LogError("Can't destroy Transform component of '" + part.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
        return;
      }
      var one = part as MonoBehaviour;
      if (one != null) {
        Disable(one);
        StopCoroutines(one);
        if (one.awoken && !part.owner.asset) {
          MonoBehaviour.Send(one, "OnDestroy");
        }
      }
      part.owner.components.Remove(part);
      Forget(part);
    }

    static void Gather(Transform node, List<GameObject> nodes) {
      nodes.Add(node.gameObject);
      foreach (var child in node.children) {
        Gather(child, nodes);
      }
    }

    static void Forget(Component component) {
      component.destroyed = true;
      var script = component as MonoBehaviour;
      if (script != null) {
        behaviours.Remove(script);
        StopCoroutines(script);
      }
    }
  }

}

// Stand-in for UnityEngine.GameObject: a scene node with a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine {

  /// <summary>
  /// Adding a script to an active object runs its Awake and OnEnable; turning an object on or
  /// off runs them, or OnDisable, on its scripts and those of its active children.
  /// </summary>
  public sealed class GameObject : Object {
    [NonSerialized] internal readonly List<Component> components = new List<Component>();
    [NonSerialized] readonly Transform m_Transform;
    [NonSerialized] bool m_Active = true;
    // A prefab asset: outside the scene, it gets no messages.
    [NonSerialized] internal readonly bool asset;
    // Set on the root of a prefab asset: what Instantiate calls to build a copy.
    [NonSerialized] internal Func<GameObject> builder;

    public GameObject() : this("New Game Object") {
    }

    public GameObject(string name) {
      this.name = name;
      lock (PlayerLoop.sync) {
        asset = PlayerLoop.building > 0;
        m_Transform = new Transform();
        Attach(m_Transform);
        PlayerLoop.Created(this);
      }
    }

    public GameObject(string name, params Type[] components) : this(name) {
      foreach (var type in components) {
        AddComponent(type);
      }
    }

    public GameObject gameObject { get { return this; } }
    public Transform transform { get { return m_Transform; } }
    public int layer { get; set; }
    public string tag { get; set; } = "Untagged";

    public bool activeSelf { get { return m_Active; } }

    public bool activeInHierarchy {
      get { return m_Active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
    }

    /// <summary>
    /// Turning an object on runs Awake (the first time) and OnEnable on it and its active
    /// children; turning it off runs OnDisable and stops their coroutines.
    /// </summary>
    public void SetActive(bool value) {
      lock (PlayerLoop.sync) {
        if (value == m_Active) {
          return;
        }
        var before = activeInHierarchy;
        m_Active = value;
        if (before != activeInHierarchy) {
          PlayerLoop.ActiveChanged(this, !before);
        }
      }
    }

    internal void SetActiveQuietly(bool value) { m_Active = value; }

    public T AddComponent<T>() where T : Component {
      return (T)AddComponent(typeof(T));
    }

    public Component AddComponent(Type componentType) {
      lock (PlayerLoop.sync) {
        if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform)) {
          Debug.LogError("AddComponent asking for invalid type " + componentType);
          return null;
        }
        foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
          foreach (var type in new[] { require.m_Type0, require.m_Type1, require.m_Type2 }) {
            if (type != null && !type.IsAbstract && GetComponent(type) == null) {
              AddComponent(type);
            }
          }
        }
        return Attach((Component)Activator.CreateInstance(componentType, true));
      }
    }

    internal Component Attach(Component component) {
      component.owner = this;
      components.Add(component);
      PlayerLoop.Added(component);
      return component;
    }

    public T GetComponent<T>() {
      foreach (var c in components) {
        if (!c.destroyed && c is T) {
          return (T)(object)c;
        }
      }
      return default(T);
    }

    public Component GetComponent(Type type) {
      foreach (var c in components) {
        if (!c.destroyed && type.IsInstanceOfType(c)) {
          return c;
        }
      }
      return null;
    }

    public T[] GetComponents<T>() {
      var found = new List<T>();
      foreach (var c in components) {
        if (!c.destroyed && c is T) {
          found.Add((T)(object)c);
        }
      }
      return found.ToArray();
    }

    public Component[] GetComponents(Type type) {
      return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
    }

    /// <summary>
    /// The first T on this object or its children, depth first, on active objects unless
    /// includeInactive.
    /// </summary>
    public T GetComponentInChildren<T>(bool includeInactive = false) {
      var all = GetComponentsInChildren<T>(includeInactive);
      return all.Length > 0 ? all[0] : default(T);
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
      var found = new List<T>();
      Collect(m_Transform, includeInactive, found);
      return found.ToArray();
    }

    static void Collect<T>(Transform node, bool includeInactive, List<T> found) {
      var go = node.gameObject;
      if (!includeInactive && !go.activeInHierarchy) {
        return;
      }
      foreach (var c in go.components) {
        if (!c.destroyed && c is T) {
          found.Add((T)(object)c);
        }
      }
      foreach (var child in node.children) {
        Collect(child, includeInactive, found);
      }
    }

    /// <summary>
    /// The active object of that name; "a/b" goes down the hierarchy, and a leading "/" asks for
    /// an object at the root.
    /// </summary>
    public static GameObject Find(string name) {
      if (name == null) {
        return null;
      }
      lock (PlayerLoop.sync) {
        var rooted = name.StartsWith("/");
        var path = rooted ? name.Substring(1) : name;
        var slash = path.IndexOf('/');
        var first = slash < 0 ? path : path.Substring(0, slash);
        foreach (var go in PlayerLoop.objects) {
          if (go.destroyed || go.name != first || (rooted && go.transform.parent != null)) {
            continue;
          }
          var found = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
          if (found != null && found.gameObject.activeInHierarchy) {
            return found.gameObject;
          }
        }
        return null;
      }
    }

    public void SendMessage(string methodName) {
      Send(methodName, null, false);
    }

    /// <summary>
    /// Calls the method of that name on every script of this object, if the object is active.
    /// </summary>
    public void SendMessage(string methodName, object value) {
      Send(methodName, value, true);
    }

    void Send(string methodName, object value, bool hasValue) {
      if (!activeInHierarchy) {
        return;
      }
      var received = false;
      foreach (var c in components.ToArray()) {
        var script = c as MonoBehaviour;
        if (script != null && !script.destroyed && MonoBehaviour.Receive(script, methodName, value, hasValue)) {
          received = true;
        }
      }
      if (!received) {
        Debug.LogError("SendMessage " + methodName + " has no receiver!");
      }
    }
  }

}

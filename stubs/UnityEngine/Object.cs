// Stand-in for UnityEngine.Object: name, Instantiate, Destroy, and "== null" once destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

  /// <summary>
  /// A destroyed object compares equal to null and converts to false, though the reference itself
  /// is not null. Instantiate copies a GameObject tree by reflection over the serialized fields and
  /// wakes its scripts only once the whole copy is built. Destroy and DestroyImmediate hand their
  /// work to PlayerLoop.
  /// </summary>
  public class Object {
    [NonSerialized] string objectName;
    [NonSerialized] HideFlags flags;
    [NonSerialized] internal bool destroyed;

    public string name {
      get { return GetName(); }
      set { SetName(value); }
    }

    internal virtual string GetName() { return objectName; }
    internal virtual void SetName(string value) { objectName = value; }

    public HideFlags hideFlags {
      get { return flags; }
      set { flags = value; }
    }

    public static implicit operator bool(Object exists) {
      return !ReferenceEquals(exists, null) && !exists.destroyed;
    }

    public static bool operator ==(Object x, Object y) {
      if (ReferenceEquals(x, null)) {
        return ReferenceEquals(y, null) || y.destroyed;
      }
      if (ReferenceEquals(y, null)) {
        return x.destroyed;
      }
      return ReferenceEquals(x, y);
    }

    public static bool operator !=(Object x, Object y) { return !(x == y); }

    public override bool Equals(object other) {
      if (other == null) {
        return destroyed;
      }
      var o = other as Object;
      return !ReferenceEquals(o, null) && this == o;
    }

    public override int GetHashCode() { return base.GetHashCode(); }

    public override string ToString() {
      return (name ?? "") + " (" + GetType().FullName + ")";
    }

    public static Object Instantiate(Object original) {
      return Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
    }

    /// <summary>
    /// The copy goes under parent keeping its local position, or its world position when
    /// instantiateInWorldSpace is true.
    /// </summary>
    public static Object Instantiate(Object original, Transform parent) {
      return Clone(original, parent, false, false, Vector3.zero, Quaternion.identity);
    }

    public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) {
      return Clone(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
    }

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
      return Clone(original, null, true, true, position, rotation);
    }

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) {
      return Clone(original, parent, true, true, position, rotation);
    }

    public static T Instantiate<T>(T original) where T : Object {
      return (T)Instantiate((Object)original);
    }

    public static T Instantiate<T>(T original, Transform parent) where T : Object {
      return (T)Instantiate((Object)original, parent);
    }

    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object {
      return (T)Instantiate((Object)original, parent, worldPositionStays);
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
      return (T)Instantiate((Object)original, position, rotation);
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
      return (T)Instantiate((Object)original, position, rotation, parent);
    }

    /// <summary>
    /// Destroys the object at the end of the frame, or t seconds later: a GameObject with its
    /// children, a component alone.
    /// </summary>
    public static void Destroy(Object obj, float t = 0) {
      if (ReferenceEquals(obj, null)) {
        return;
      }
      PlayerLoop.Schedule(obj, t);
    }

    public static void DestroyImmediate(Object obj) {
      if (ReferenceEquals(obj, null)) {
        return;
      }
      lock (PlayerLoop.sync) {
        PlayerLoop.DestroyNow(obj);
      }
    }

    /// <summary>
    /// The first active component of that type in the scene, or null.
    /// </summary>
    public static T FindObjectOfType<T>() where T : Object {
      var found = FindObjectsOfType<T>();
      return found.Length > 0 ? found[0] : null;
    }

    /// <summary>
    /// Every active component of that type in the scene.
    /// </summary>
    public static T[] FindObjectsOfType<T>() where T : Object {
      var found = new List<T>();
      lock (PlayerLoop.sync) {
        // Only components are collected here, so FindObjectsOfType<GameObject>() gives an empty
        // array in this stub, while Unity's returns the active GameObjects.
        foreach (var go in PlayerLoop.objects) {
          if (go.destroyed || !go.activeInHierarchy) {
            continue;
          }
          foreach (var c in go.components) {
            var one = c as T;
            if (one != null && !c.destroyed) {
              found.Add(one);
            }
          }
        }
      }
      return found.ToArray();
    }

    // The stand-in has one scene, so nothing is unloaded.
    public static void DontDestroyOnLoad(Object target) {
    }

    /// <summary>
    /// A prefab asset is built again by its builder; any other GameObject is copied with its
    /// children, components and serialized fields, references inside it pointing to the copy.
    /// Awake and OnEnable run once the whole copy is in place.
    /// </summary>
    static Object Clone(Object original, Transform parent, bool worldStays, bool placed, Vector3 position, Quaternion rotation) {
      if (original == null) {
        throw new ArgumentException("The Object you want to instantiate is null.");
      }
      var component = original as Component;
      var source = component != null ? component.gameObject : original as GameObject;
      if (source == null) {
        // A ScriptableObject or other plain object gets a shallow MemberwiseClone here, so its
        // list and array fields are shared with the original; Unity copies the serialized fields,
        // so the clone gets lists of its own.
        var copy = original is Material ? new Material((Material)original) : original is Mesh ? ((Mesh)original).Copy() : (Object)original.MemberwiseClone();
        copy.name = original.name + "(Clone)";
        return copy;
      }
      var made = PlayerLoop.Build(() => {
        var root = source.builder != null ? source.builder() : CloneTree(source);
        if (root == null) {
          return null;
        }
        root.builder = null;
        root.name = source.name + "(Clone)";
        if (parent != null) {
          root.transform.SetParent(parent, worldStays);
        }
        if (placed) {
          root.transform.position = position;
          root.transform.rotation = rotation;
        }
        return root;
      }, PlayerLoop.building > 0);
      if (component == null || made == null) {
        return made;
      }
      // The same component on the copy: the n-th of its type on the GameObject.
      var type = component.GetType();
      var index = source.components.FindAll(c => c.GetType() == type).IndexOf(component);
      var same = made.components.FindAll(c => c.GetType() == type);
      return index >= 0 && index < same.Count ? same[index] : made.GetComponent(type);
    }

    static GameObject CloneTree(GameObject source) {
      var map = new Dictionary<Object, Object>();
      var pairs = new List<KeyValuePair<Component, Component>>();
      var root = CloneNode(source, map, pairs);
      foreach (var pair in pairs) {
        CopyFields(pair.Key, pair.Value, map);
      }
      return root;
    }

    static GameObject CloneNode(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs) {
      var copy = new GameObject(source.name);
      copy.SetActiveQuietly(source.activeSelf);
      copy.layer = source.layer;
      copy.tag = source.tag;
      copy.hideFlags = source.hideFlags;
      var from = source.transform;
      var to = copy.transform;
      to.localPosition = from.localPosition;
      to.localRotation = from.localRotation;
      to.localScale = from.localScale;
      map[source] = copy;
      map[from] = to;
      foreach (var c in source.components.ToArray()) {
        if (c is Transform || c.destroyed) {
          continue;
        }
        var d = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
        map[c] = d;
        pairs.Add(new KeyValuePair<Component, Component>(c, d));
      }
      foreach (Transform child in from) {
        CloneNode(child.gameObject, map, pairs).transform.SetParent(to, false);
      }
      return copy;
    }

    /// <summary>
    /// The fields Unity serializes: on engine components every field not marked NonSerialized,
    /// on scripts the public and [SerializeField] ones of serializable types.
    /// </summary>
    static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0) {
      const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
      for (var type = from.GetType(); type != null && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType) {
        var engine = type.Assembly == typeof(Object).Assembly;
        foreach (var f in type.GetFields(all)) {
          if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) {
            continue;
          }
          if (!engine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !Serializable(f.FieldType))) {
            continue;
          }
          f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }
      }
    }

    static bool Serializable(Type t) {
      if (t.IsArray) {
        return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
      }
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
        return Serializable(t.GetGenericArguments()[0]);
      }
      return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
        || (t.IsValueType && t.Assembly == typeof(Object).Assembly)
        || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType);
    }

    static object Copy(object value, Dictionary<Object, Object> map, int depth) {
      if (value == null) {
        return null;
      }
      var o = value as Object;
      if (!ReferenceEquals(o, null)) {
        Object mapped;
        return map.TryGetValue(o, out mapped) ? mapped : o;
      }
      var type = value.GetType();
      if (type.IsArray) {
        var array = (Array)((Array)value).Clone();
        for (int i = 0; i < array.Length; i++) {
          array.SetValue(Copy(array.GetValue(i), map, depth), i);
        }
        return array;
      }
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
        var list = (IList)Activator.CreateInstance(type);
        foreach (var item in (IList)value) {
          list.Add(Copy(item, map, depth));
        }
        return list;
      }
      if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.Assembly == typeof(Object).Assembly || depth >= 7) {
        return value;
      }
      // A serializable class or struct of the project: a copy of its own serialized fields.
      object copy;
      try {
        copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
      } catch (MissingMethodException) {
        copy = RuntimeHelpers.GetUninitializedObject(type);
      }
      CopyFields(value, copy, map, depth + 1);
      return copy;
    }
  }

}

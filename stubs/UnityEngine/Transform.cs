// Stand-in for UnityEngine.Transform: local and world placement and the hierarchy of children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

  public class Transform : Component, IEnumerable {
    [NonSerialized] Vector3 m_LocalPosition = Vector3.zero;
    [NonSerialized] Quaternion m_LocalRotation = Quaternion.identity;
    [NonSerialized] Vector3 m_LocalScale = Vector3.one;
    [NonSerialized] Transform m_Parent;
    [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

    internal Transform() {
    }

    public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
    public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
    public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

    public Vector3 position {
      get { return m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition); }
      set { m_LocalPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
    }

    public Quaternion rotation {
      get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
      set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
    }

    /// <summary>
    /// The world scale as the product of the local scales (exact unless a rotated parent is
    /// scaled unevenly).
    /// </summary>
    public Vector3 lossyScale {
      get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
    }

    public Vector3 eulerAngles {
      get { return rotation.eulerAngles; }
      set { rotation = Quaternion.Euler(value); }
    }

    public Vector3 localEulerAngles {
      get { return m_LocalRotation.eulerAngles; }
      set { m_LocalRotation = Quaternion.Euler(value); }
    }

    public Vector3 forward { get { return rotation * Vector3.forward; } }
    public Vector3 up { get { return rotation * Vector3.up; } }
    public Vector3 right { get { return rotation * Vector3.right; } }

    public Matrix4x4 localToWorldMatrix {
      get {
        var local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
        return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
      }
    }

    public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

    public Vector3 TransformPoint(Vector3 position) { return localToWorldMatrix.MultiplyPoint3x4(position); }
    public Vector3 InverseTransformPoint(Vector3 position) { return worldToLocalMatrix.MultiplyPoint3x4(position); }

    // Directions turn with the rotation only, unscaled.
    public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

    public Transform parent {
      get { return m_Parent; }
      set { SetParent(value, true); }
    }

    public void SetParent(Transform parent) {
      SetParent(parent, true);
    }

    /// <summary>
    /// With worldPositionStays the object keeps its place, turn and size in the world; without,
    /// it keeps its local values under the new parent.
    /// </summary>
    public void SetParent(Transform parent, bool worldPositionStays) {
      lock (PlayerLoop.sync) {
        if (ReferenceEquals(parent, m_Parent)) {
          return;
        }
        for (var p = parent; p != null; p = p.m_Parent) {
          if (ReferenceEquals(p, this)) {
            Debug.LogError("Cannot make " + name + " a child of itself.");
            return;
          }
        }
        var go = gameObject;
        var before = go.activeInHierarchy;
        var worldPosition = position;
        var worldRotation = rotation;
        var worldScale = lossyScale;
        if (m_Parent != null) {
          m_Parent.children.Remove(this);
        }
        m_Parent = parent;
        if (parent != null) {
          parent.children.Add(this);
        }
        if (worldPositionStays) {
          position = worldPosition;
          rotation = worldRotation;
          if (parent != null) {
            var s = parent.lossyScale;
            m_LocalScale = new Vector3(Divide(worldScale.x, s.x), Divide(worldScale.y, s.y), Divide(worldScale.z, s.z));
          } else {
            m_LocalScale = worldScale;
          }
        }
        if (before != go.activeInHierarchy) {
          PlayerLoop.ActiveChanged(go, !before);
        }
      }
    }

    static float Divide(float a, float b) { return b == 0 ? 0 : a / b; }

    internal void Detach() {
      if (m_Parent != null) {
        m_Parent.children.Remove(this);
        m_Parent = null;
      }
    }

    public int childCount { get { return children.Count; } }

    public Transform GetChild(int index) { return children[index]; }

    /// <summary>
    /// The child of that name, active or not; "a/b" goes down the hierarchy. Null when missing.
    /// </summary>
    public Transform Find(string n) {
      var node = this;
      foreach (var part in n.Split('/')) {
        Transform next = null;
        foreach (var child in node.children) {
          if (child.name == part) {
            next = child;
            break;
          }
        }
        if (next == null) {
          return null;
        }
        node = next;
      }
      return node;
    }

    // The old name of Find.
    public Transform FindChild(string n) { return Find(n); }

    /// <summary>
    /// Enumerates a copy of the children taken when the loop starts, so reparenting a child inside
    /// a foreach neither skips nor repeats one. This is unlike Unity, whose enumerator reads the
    /// live children by index.
    /// </summary>
    public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
  }

}

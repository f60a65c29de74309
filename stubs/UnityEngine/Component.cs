// Stand-in for UnityEngine.Component: a part of a GameObject; its name is its object's name.
using System;

namespace UnityEngine {

  public class Component : Object {
    [NonSerialized] internal GameObject owner;

    public GameObject gameObject { get { return owner; } }
    public Transform transform { get { return owner == null ? null : owner.transform; } }

    public string tag {
      get { return owner.tag; }
      set { owner.tag = value; }
    }

    internal override string GetName() { return owner != null ? owner.name : base.GetName(); }

    internal override void SetName(string value) {
      if (owner != null) {
        owner.name = value;
      } else {
        base.SetName(value);
      }
    }

    public T GetComponent<T>() { return owner.GetComponent<T>(); }
    public Component GetComponent(Type type) { return owner.GetComponent(type); }
    public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
    public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

    /// <summary>
    /// Unity also has SendMessage overloads taking SendMessageOptions, plus CompareTag and
    /// BroadcastMessage; this stub has none of them.
    /// </summary>
    public void SendMessage(string methodName) { owner.SendMessage(methodName); }
    public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
  }

}

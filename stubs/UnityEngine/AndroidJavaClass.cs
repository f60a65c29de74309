// Stand-in for UnityEngine.AndroidJavaClass: a Java class of the device stand-in, answering its static methods and fields.
namespace UnityEngine {

  public class AndroidJavaClass : AndroidJavaObject {
    public AndroidJavaClass(string className) : base(className) {
    }

    public T CallStatic<T>(string methodName, params object[] args) {
      return (T)Answer(methodName, args);
    }

    // A static field is answered as a method without arguments.
    public T GetStatic<T>(string fieldName) {
      return (T)Answer(fieldName, new object[0]);
    }
  }

}

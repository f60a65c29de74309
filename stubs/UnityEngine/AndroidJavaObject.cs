// Stand-in for UnityEngine.AndroidJavaObject: a plain device that answers the Java classes the code
// names (permission fragment, 24-hour format, installed packages), with settable answers; any other
// class or method fails as a missing one does on a device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

  public class AndroidJavaObject : IDisposable {
    const string PermissionFragment = "com.vitotechnology.common.PermissionFragment";

    /// <summary>
    /// The device's answers, by "class.method".
    /// </summary>
    public static readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>> {
      { "com.renranix.plugin.AmPlugin.Is24HourFormat", args => true },
      { PermissionFragment + ".getInstance", args => new AndroidJavaObject(PermissionFragment) },
      { PermissionFragment + ".SetPermissionCallback", args => permissionCallback = new[] { (string)args[0], (string)args[1] } },
      { PermissionFragment + ".hasPermissions", args => args.All(p => granted.Contains((string)p)) },
      { PermissionFragment + ".requestPermissions", args => RequestPermissions((string[])args[0], (int)args[1]) },
      { "com.unity3d.player.UnityPlayer.currentActivity", args => new AndroidJavaObject("android.app.Activity") },
      { "android.app.Activity.getPackageManager", args => new AndroidJavaObject("android.content.pm.PackageManager") },
      { "android.content.pm.PackageManager.getLaunchIntentForPackage", args => installed.Contains((string)args[0]) ? new AndroidJavaObject("android.content.Intent") : null }
    };

    /// <summary>
    /// Not Unity's: the permissions the device holds, and the user's answer to a request (0
    /// granted, 1 cancelled, 2 denied).
    /// </summary>
    public static readonly HashSet<string> granted = new HashSet<string>();
    public static int permissionAnswer;

    /// <summary>
    /// Not Unity's: the packages (bundle ids) of the apps installed on the device.
    /// </summary>
    public static readonly HashSet<string> installed = new HashSet<string>();

    // The object and method the permission fragment answers to.
    static string[] permissionCallback;

    readonly string className;

    public AndroidJavaObject(string className, params object[] args) {
      this.className = className;
    }

    public T Call<T>(string methodName, params object[] args) {
      return (T)Answer(methodName, args);
    }

    public void Call(string methodName, params object[] args) {
      Answer(methodName, args);
    }

    protected object Answer(string methodName, object[] args) {
      Func<object[], object> answer;
      if (!Answers.TryGetValue(className + "." + methodName, out answer)) {
        throw new InvalidOperationException("java.lang.NoSuchMethodError: " + className + "." + methodName);
      }
      return answer(args);
    }

    /// <summary>
    /// Not Unity's: what the device's UnityPlayer.UnitySendMessage does, a message to the active
    /// object of that name.
    /// </summary>
    public static void UnitySendMessage(string objectName, string methodName, string message) {
      var target = GameObject.Find(objectName);
      if (target != null) {
        target.SendMessage(methodName, message);
      }
    }

    /// <summary>
    /// The user answers at once; the fragment sends the request code and the answer, each a
    /// field of one word ("1 code 1 answer").
    /// </summary>
    static object RequestPermissions(string[] permissions, int requestCode) {
      if (permissionAnswer == 0) {
        granted.UnionWith(permissions);
      }
      if (permissionCallback != null) {
        UnitySendMessage(permissionCallback[0], permissionCallback[1], "1 " + requestCode + " 1 " + permissionAnswer);
      }
      return null;
    }

    public void Dispose() {
    }
  }

}

/*
 * Wraps a Java-side permission plugin behind a lazily created singleton. The first access to
 * Instance runs the constructor, which finds or creates a root-level scene object named
 * PermissionGameObject that carries an AndroidPermissionsHandler. It then gets the plugin from the
 * static getInstance and passes it that object's name and the callback method name. hasPermissions
 * and requestPermissions forward to the plugin, and results come back through the handler into
 * OnPermissionRequest, which raises onPermissionResult. If the plugin is null, hasPermissions
 * returns false and requestPermissions does nothing, so no result event fires.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AndroidPermissions{
    /// <summary>
    /// Each array groups the permission strings for one feature; CONTACT and STORAGE hold two
    /// entries each.
    /// </summary>
    public static string[] CONTACT = {"android.permission.READ_CONTACTS", "android.permission.WRITE_CONTACTS"};
    public static string[] CAMERA = {"android.permission.CAMERA"};
    public static string[] PHONE = {"android.permission.READ_PHONE_STATE"};
    public static string[] LOCATION_COARSE = {"android.permission.ACCESS_COARSE_LOCATION"};
    public static string[] LOCATION_FINE = {"android.permission.ACCESS_FINE_LOCATION"};
    public static string[] STORAGE = {"android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE"};
	public static string [] RECORD_AUDIO = { "android.permission.RECORD_AUDIO" };

    /// <summary>
    /// The request code is sent to the plugin as an int and cast back from the callback, so these
    /// numbers must match what the callback reports.
    /// </summary>
    public enum RequestCode {
        CONTACT=0,
        CAMERA=1,
        PHONE=2,
        LOCATION_COARSE=5,
        LOCATION_FINE=6,
        STORAGE=10,
		RECORD_AUDIO = 11,
    }

    /// <summary>
    /// The callback's integer is cast to this enum directly, so a value other than 0, 1 or 2
    /// arrives as an unnamed Result.
    /// </summary>
    public enum Result {
        Granted=0,
        UserCancelled=1,
        Denied=2
    }

    private GameObject go;
    private AndroidJavaObject PermissionPlugin;
    private static AndroidPermissions _instance = null;
    private string gameObjectName = "PermissionGameObject";

    private AndroidPermissionsHandler androidPermissionsHandler;

    public static AndroidPermissions Instance
    {
        get {
            if(_instance == null){
                _instance = new AndroidPermissions();
            }
            return _instance;
        }
        
    }

    public delegate void PermissionResult(RequestCode permissionCode, Result resultCode);
    private PermissionResult permissionResultHandlers;

    public event PermissionResult onPermissionResult
    {
        add
        {
            permissionResultHandlers += value;
        }
        remove
        {
            permissionResultHandlers -= value;
        }
    }
    
    private AndroidPermissions(){
        if (go == null) {
            // The leading "/" limits the search to root-level objects, so a nested object with the
            // same name is not reused.
            go = GameObject.Find("/" + gameObjectName);
            if (go == null) {
                go = new GameObject();
                go.name = gameObjectName;
            }
            androidPermissionsHandler = go.GetComponent<AndroidPermissionsHandler>();
            if(androidPermissionsHandler == null)
            {
                androidPermissionsHandler = go.AddComponent<AndroidPermissionsHandler>();
            }
            // Keeping the object across scene loads leaves a receiver for callbacks that arrive
            // after a scene change.
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
               
        using (AndroidJavaClass unityClass = new AndroidJavaClass("com.vitotechnology.common.PermissionFragment")) {
            PermissionPlugin = unityClass.CallStatic<AndroidJavaObject> ("getInstance");

        }

        // Without a plugin no callback target is registered.
        if (PermissionPlugin != null) {
            PermissionPlugin.Call("SetPermissionCallback", gameObjectName, "PermissionCallback");
        }

    }

    ///<summary> permissionsIDs: Use string from "Permissions (Android Documentation)" </summary>
    public bool hasPermissions(string[] permissionsIDs){ 
        if(PermissionPlugin == null)
            return false;

        return PermissionPlugin.Call<bool> ("hasPermissions",permissionsIDs);
    }

    ///<summary> permissionsIDs: Use string from "Permissions (Android Documentation)" </summary>
    public void requestPermissions(string[] permissionsIDs, RequestCode code){
        if(PermissionPlugin == null)
            return;

        PermissionPlugin.Call("requestPermissions", permissionsIDs, (int)code);

    }

    /// <summary>
    /// Called by AndroidPermissionsHandler; the null check covers the case where nothing has
    /// subscribed to onPermissionResult.
    /// </summary>
    public void OnPermissionRequest(RequestCode requestCode, Result resultCode)
    {
        if (permissionResultHandlers != null)
            permissionResultHandlers(requestCode, resultCode);
    }

}

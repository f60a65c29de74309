/*
 * Receives the plugin's result string on the PermissionGameObject, decodes it into a request code
 * and a result, and forwards both to AndroidPermissions.Instance.OnPermissionRequest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AndroidPermissionsHandler : MonoBehaviour { 

    public AndroidPermissionsHandler()
    {
       

    }

    public void PermissionCallback(string msg){

        string[] values = processMessageString (msg);

        // Field 0 is the request code and field 1 is the result; an empty message yields an empty
        // array, so indexing here throws.
        int requestCode = Convert.ToInt16 (values [0]);
        int resultCode = Convert.ToInt16 (values [1]);

        AndroidPermissions.Instance.OnPermissionRequest ((AndroidPermissions.RequestCode)requestCode, (AndroidPermissions.Result)resultCode);

    }

    /// <summary>
    /// Each field is preceded by its word count: for "1 6 1 0", count 1 takes "6" and the next
    /// count 1 takes "0", giving {"6","0"}, which means LOCATION_FINE, Granted. RemoveEmptyEntries
    /// collapses repeated spaces, and the field's words are rejoined with single spaces.
    /// </summary>
    private string[] processMessageString(string msg){

        if (string.IsNullOrEmpty (msg))
            return new string[0];


        var arrMsgs = msg.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);

        List<string> lstResult = new List<string> ();
        int currPos = 0;

        do {
            int msgLenght = Convert.ToInt16 (arrMsgs [currPos]);
            lstResult.Add (string.Join (" ", arrMsgs, currPos + 1, msgLenght));
            currPos += (msgLenght + 1);

        } while(currPos < arrMsgs.Length);

        return lstResult.ToArray ();


    }



}

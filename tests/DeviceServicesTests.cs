/*
 * Tests device services through test doubles. It covers Android permission requests answered
 * through a callback, vibration feedback that depends on the device model, and lookups of related
 * apps by name, bundle id and URL scheme. The tests drive static members of the doubles, such as
 * the granted list, permissionAnswer, Debug.hook, Handheld.vibrations and SystemInfo.deviceModel.
 * Each test clears, resets or restores the ones it relies on.
 */
using System;
using System.Collections.Generic;
using Evrerel;
using Evrerel.Interface;
using UnityEngine;
using Xunit;

public class DeviceServicesTests {

  [Fact]
  public void PermissionRequestIsAnsweredThroughTheCallback() {
    new SolarScene();
    // The granted list is cleared so the camera check starts false, whatever earlier tests
    // granted.
    AndroidJavaObject.granted.Clear();
    var results = new List<string>();
    var permissions = AndroidPermissions.Instance;
    // Each result is recorded as "code outcome" text, so the final assertion checks the order, the
    // request code and the outcome together.
    permissions.onPermissionResult += (code, result) => results.Add(code + " " + result);
    Assert.False(permissions.hasPermissions(AndroidPermissions.CAMERA));
    permissions.requestPermissions(AndroidPermissions.CAMERA, AndroidPermissions.RequestCode.CAMERA);
    Assert.True(permissions.hasPermissions(AndroidPermissions.CAMERA));
    // A value of 2 makes the double deny the next request. It is put back to 0 straight after, so
    // later requests are not denied.
    AndroidJavaObject.permissionAnswer = 2;
    permissions.requestPermissions(AndroidPermissions.LOCATION_FINE, AndroidPermissions.RequestCode.LOCATION_FINE);
    AndroidJavaObject.permissionAnswer = 0;
    Assert.False(permissions.hasPermissions(AndroidPermissions.LOCATION_FINE));
    Assert.Equal(new[] { "CAMERA Granted", "LOCATION_FINE Denied" }, results);

    // An empty message and a two-word field throw inside the handler, which the engine logs.
    var exceptions = new List<string>();
    // The hook keeps only log entries of type Exception, because the handler's failures are logged
    // by the engine and not thrown into the test.
    Debug.hook = (type, text) => { if (type == LogType.Exception) exceptions.Add(text); };
    AndroidJavaObject.UnitySendMessage("PermissionGameObject", "PermissionCallback", "");
    AndroidJavaObject.UnitySendMessage("PermissionGameObject", "PermissionCallback", "2 6 x 1 0");
    Debug.hook = null;
    Assert.Equal(2, exceptions.Count);
    Assert.StartsWith("System.IndexOutOfRangeException", exceptions[0]);
    Assert.StartsWith("System.FormatException", exceptions[1]);
    // Neither malformed message reaches onPermissionResult, so the list still holds just the two
    // earlier entries.
    Assert.Equal(2, results.Count);
  }

  [Fact]
  public void FeedbackVibratesExceptOnHapticModels() {
    var vibrations = Handheld.vibrations;
    FeedbackEngine.Feedback();
    Assert.Equal(vibrations + 1, Handheld.vibrations);
    var model = SystemInfo.deviceModel;
    // With this model string, Feedback does not vibrate. The model is restored before the
    // assertion so that a failure cannot leave it changed.
    SystemInfo.deviceModel = "iPhone9,1";
    FeedbackEngine.Feedback();
    SystemInfo.deviceModel = model;
    Assert.Equal(vibrations + 1, Handheld.vibrations);
  }

  [Fact]
  public void SisterAppsAreFoundByNameBundleAndSchemeAndTheAppIdIsTagged() {
    Assert.Equal("com.vitotechnology.SolarWalk2", AppIds.AppIdByName("SolarWalk2"));
    // Known, but without an Android id.
    Assert.Null(AppIds.AppIdByName("GeoWalk"));
    Assert.Null(AppIds.AppIdByName("Unknown"));
    // A bundle id that is itself a known app id maps to that same id.
    Assert.Equal("com.vitotechnology.SolarWalk2Free", AppIds.AppIdByBundleId("com.vitotechnology.SolarWalk2Free"));
    // The ads variant of the free app resolves to the free app's scheme.
    Assert.Equal("solarwalk2free://", AppIds.URLSchemeByAppId("com.vitotechnology.SolarWalk2FreeAds"));
    Assert.Equal("spacemuseum://", AppIds.URLSchemeByName("SpaceMuseum"));
    Assert.Null(AppIds.URLSchemeByName("GeoWalk"));
    Assert.Contains("spacemuseum", AppIds.SupportedSchemes);
    // Apps that have no scheme, such as GeoWalk above, add no null entry to SupportedSchemes.
    Assert.DoesNotContain(AppIds.SupportedSchemes, s => s == null);

    new SolarScene();
    var identifier = new GameObject("AppIdentifier").AddComponent<AppIdentifier>();
    // _appId is private, so it is set by reflection. ApplicationIdentifier then appends "-google"
    // to it.
    typeof(AppIdentifier).GetField("_appId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(identifier, "demo");
    Assert.Equal("demo-google", identifier.ApplicationIdentifier);
  }
}

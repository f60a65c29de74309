/*
 * Tests the interface root: lazy loading, opening and closing of panels with their events and
 * analytics, alert texts and button callbacks, and the rate dialog's store and feedback actions.
 * It also checks prompts driven by server rules when the app launches and when panels close.
 * Interface builds a fresh scene with its state in a new temporary folder, so rate counts start
 * clean. SolarScene.Frames(20) lets open and close animations finish before the assertions.
 * Application.actions and Analytics.Events record the links opened and the events sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evrerel;
using Evrerel.Interface;
using Evrerel.Interface.Feature;
using Evrerel.Service;
using UnityEngine;
using Xunit;

public class PanelsAndAlertsTests {

  /// <summary>
  /// A fresh scene with the interface root, its state in a new folder.
  /// </summary>
  static GameObject Interface(string appId = "zodiac") {
    new SolarScene();
    // A new GUID folder for each call keeps rate-state.txt from earlier tests out.
    Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "zodiac-tests", Guid.NewGuid().ToString("N"));
    Application.identifier = "org.example.sky";
    Application.productName = "Sky";
    Analytics.Events.Clear();
    Application.actions.Clear();
    var root = Registry.Interface();
    // _appId is private and set by reflection. Its value selects which server rules apply.
    typeof(AppIdentifier).GetField("_appId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(root.GetComponent<AppIdentifier>(), appId);
    return root;
  }

  static void Press(Button button) {
    // Calls the click handler as a press would, passing the button itself.
    button.OnButtonClick(button);
  }

  [Fact]
  public void PanelsLoadLazilyOpenAndClose() {
    var root = Interface();
    var panels = root.GetComponent<PanelManager>();
    // Registering stores only the path. Nothing loads until GetPanel is called.
    panels.RegisterPanel<Alert>("Alerts/OkCancel");
    Assert.False(panels.IsOpen<Alert>());
    // GetPanel(false) returns null for a panel that is not yet loaded, and does not load it.
    Assert.Null(panels.GetPanel<Alert>(false));
    var loaded = new List<Panel>();
    var events = new List<string>();
    panels.OnPanelLoaded += p => loaded.Add(p);
    panels.OnPanelWillOpen += p => events.Add("will open");
    panels.OnPanelDidOpen += p => events.Add("did open");
    panels.OnPanelWillClose += p => events.Add("will close");
    panels.OnPanelDidClose += p => events.Add("did close");
    // The first GetPanel loads the panel once, parents it to the root, leaves it inactive and
    // names it after the last path segment.
    var panel = panels.GetPanel<Alert>();
    Assert.Same(panel, loaded.Single());
    Assert.Same(root.transform, panel.transform.parent);
    Assert.False(panel.gameObject.activeSelf);
    Assert.Equal("OkCancel", panel.name);

    panels.Open<Alert>();
    // Straight after Open, the panel is animating and counts as opening.
    Assert.True(panels.IsAnyAnimating);
    Assert.True(panels.IsAnyOpeningExceptOne<Panel>());
    SolarScene.Frames(20);
    Assert.True(panels.IsOpen<Alert>());
    Assert.True(panels.IsAnyOpened);
    Assert.False(panels.IsAnyOpenExceptOne<Alert>());
    Assert.Contains("Screen/Open Alert (timed)", Analytics.Events);
    Assert.Contains("screen Alert", Analytics.Events);

    Screen.width = 1920;
    Screen.height = 1080;
    panels.UpdatePanels();
    // UpdatePanels resizes the panel to the screen. The screen goes back to 1080 by 1920
    // afterwards.
    Assert.Equal(new Vector2(1920, 1080), panel.size);
    Screen.width = 1080;
    Screen.height = 1920;

    // Back closes the open panel and returns true. With nothing open it returns false.
    Assert.True(panels.OnBackButtonPressed());
    SolarScene.Frames(20);
    Assert.False(panels.IsOpen<Alert>());
    Assert.False(panel.gameObject.activeSelf);
    Assert.Equal(new[] { "will open", "did open", "will close", "did close" }, events);
    Assert.Contains("Screen/Close Alert (timed)", Analytics.Events);
    Assert.False(panels.OnBackButtonPressed());
    panels.Open<Alert>();
    // CloseAll also closes a panel that is still opening.
    panels.CloseAll();
    SolarScene.Frames(20);
    Assert.False(panels.IsAnyOpened);
  }

  [Fact]
  public void AlertsShowTheirTextsAndPassOnTheButton() {
    var root = Interface();
    var alerts = root.GetComponent<AlertManager>();
    // One frame lets the launch notice come up.
    SolarScene.Frames(1);
    // The launch notice is answered first: no other alert shows while it is open.
    Press(alerts.Ok.okButton);
    string pressed = null;
    // The first argument is the analytics tag, as the events below show. When no button titles are
    // given, they default to OK and Cancel.
    Assert.True(alerts.ShowAlertOkCancel("Question", "Go on?", "Next sign", who => pressed = who));
    Assert.True(alerts.OkCancel.IsOpening);
    Assert.Equal("Go on?", alerts.OkCancel.Title);
    Assert.Equal("Next sign", alerts.OkCancel.Text);
    Assert.Equal("OK", alerts.OkCancel.OkTitle);
    Assert.Equal("Cancel", alerts.OkCancel.CancelTitle);
    SolarScene.Frames(20);
    Press(alerts.OkCancel.cancelButton);
    // The callback receives "cancel" or "ok" for the button pressed.
    Assert.Equal("cancel", pressed);
    SolarScene.Frames(20);
    Assert.False(alerts.OkCancel.IsOpened);
    Assert.Contains("Alert/Open/Question (timed)", Analytics.Events);
    Assert.Contains("Alert/Close/Question (timed)", Analytics.Events);

    Assert.True(alerts.ShowAlertOk("Note", "Saved", "Done", who => pressed = who));
    Assert.Null(alerts.Ok.CancelTitle);
    SolarScene.Frames(20);
    Assert.True(alerts.IsAnyOpened);
    // Back on an Ok alert acts as its ok button.
    Assert.True(alerts.OnBackButtonPressed());
    Assert.Equal("ok", pressed);
    SolarScene.Frames(20);
    Assert.False(alerts.IsAnyOpened);
    Assert.False(alerts.OnBackButtonPressed());

    alerts.ShowRate();
    Assert.Equal("Rate the app", alerts.RateView.Title);
    // The default rate text takes the product name.
    Assert.Equal("If you enjoy Sky, please take a moment to rate it.", alerts.RateView.Text);
    var rate = (Rate)alerts.RateView;
    Press(rate.stars[4]);
    Press(rate.okButton);
    // The stars are indexed from 0, so stars[4] is five stars. OK then opens the store page for
    // Application.identifier.
    Assert.Contains("open market://details?id=org.example.sky", Application.actions);
    Assert.Contains("Rate/Click/5", Analytics.Events);

    int stars = -1;
    RateNotificationCenter.UserActionType? meaning = null;
    alerts.ShowRate("Rate", "How many?", "Submit", "Later", value => stars = value);
    Press(rate.stars[2]);
    Press(rate.okButton);
    // stars[2] passes the value 3 to the callback.
    Assert.Equal(3, stars);
    alerts.ShowRate("Rate", "How many?", "Submit", "Later", (RateNotificationCenter.UserActionType action) => meaning = action);
    Press(rate.cancelButton);
    // Cancel reports Ignore to a callback that takes an action.
    Assert.Equal(RateNotificationCenter.UserActionType.Ignore, meaning);
  }

  [Fact]
  public void RatingOpensTheStoreOrComposesFeedback() {
    // The server has no rules for this app, so filtering is the caller's.
    var root = Interface("nowhere");
    var alerts = root.GetComponent<AlertManager>();
    SolarScene.Frames(1);
    // A rating of 2 without feedback opens the store. With feedback, a mail is composed with the
    // rating and the escaped device description.
    alerts.RateResultWithValue(2, false);
    Assert.Equal(new[] { "open market://details?id=org.example.sky" }, Application.actions);
    Application.actions.Clear();
    alerts.RateResultWithValue(2, true);
    var mail = Application.actions.Single();
    Assert.StartsWith("open mailto:support@company.example?subject=Sky%20feedback%3A%202%2F5&body=My%20rating%3A%202%2F5.", mail);
    Assert.Contains(Uri.EscapeDataString("Model: Phone"), mail);
    Application.actions.Clear();
    // A value of 0 opens nothing and is counted as Ignore.
    alerts.RateResultWithValue(0);
    Assert.Empty(Application.actions);
    // The three outcome counts persist in rate-state.txt in the data folder.
    var state = File.ReadAllText(Path.Combine(Application.persistentDataPath, "rate-state.txt"));
    Assert.Contains("NoFeedback=1", state);
    Assert.Contains("WithFeedback=1", state);
    Assert.Contains("Ignore=1", state);
    // After feedback the prompt does not come again.
    Assert.False(alerts.RateCenter.TryShow("launch", () => { }));
  }

  [Fact]
  public void LaunchAndPanelClosesAskTheServer() {
    var root = Interface();
    var alerts = root.GetComponent<AlertManager>();
    SolarScene.Frames(1);
    // The launch notice from the server stand-in; the rate rule wants three launches.
    Assert.True(alerts.Ok.IsOpening);
    Assert.Equal("Welcome", alerts.Ok.Title);
    // Filtering is on because the server has rules for this app id.
    Assert.True(alerts.RateCenter.filteringEnabled);
    Press(alerts.Ok.okButton);
    SolarScene.Frames(20);

    // Every closed panel offers its tag: the rule for "Alert" wants two closes, and meanwhile the
    // notice for it shows.
    var panels = root.GetComponent<PanelManager>();
    panels.RegisterPanel<Alert>("Alerts/OkCancel");
    panels.Open<Alert>();
    SolarScene.Frames(20);
    panels.Close<Alert>();
    SolarScene.Frames(20);
    // After the first close, the tip for "Alert" shows with a Later button.
    Assert.Equal("Tip", alerts.OkCancel.Title);
    Assert.Equal("Later", alerts.OkCancel.CancelTitle);
    Press(alerts.OkCancel.okButton);
    SolarScene.Frames(20);
    panels.Open<Alert>();
    SolarScene.Frames(20);
    panels.Close<Alert>();
    SolarScene.Frames(20);
    // The second close meets the rule, so the rate view opens.
    Assert.False(alerts.RateView.IsClosed);
  }
}

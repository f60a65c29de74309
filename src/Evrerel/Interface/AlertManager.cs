/*
 * Builds the alert panels from prefabs in Start, then offers the rate center, and after it the
 * server notification center, a chance to show something at launch and each time a panel closes.
 * Every alert opens and closes through OpenAlert and CloseAlert, which log analytics and keep
 * IsAlertOpened, the one flag that ShowAlert and ShowRate check before showing. A rating of 4 or 5
 * opens the market. A rating of 1 to 3 either starts a feedback email, settled later by the
 * sharing callback, or opens the market. Start must run before ShowServerAlert or RateCenter are
 * used, because it creates both centers.
 */
namespace Evrerel.Interface
{
using HutongGames.PlayMaker;

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Pathfinding.Serialization.JsonFx;

using Evrerel;
using Evrerel.UI;
using Evrerel.Service;
using Evrerel.Characters;

/// <summary>
/// Owns one reused instance each of the OK, OK/cancel and rate alerts, so showing an alert
/// overwrites the previous content; while one is open, another is refused.
/// </summary>
public class AlertManager : Singleton<AlertManager>
{
	[SerializeField]
	private PanelManager _panelManager;
	[SerializeField]
	private Feature.Alert _okPrefab;
	[SerializeField]
	private Feature.Alert _okCancelPrefab;
	[SerializeField]
	private Feature.Rate _ratePrefab;

	[SerializeField] public Transform _parentTransform;
	
	private ServerNotificationCenter _notificationCenter;
	private RateNotificationCenter _rateCenter;
	/// <summary>
	/// When set and returning true, ShowServerAlert consults neither center.
	/// </summary>
	public Func<bool> IgnoreAlert;
	public AppIdentifier appIdentifier;
	/// <summary>
	/// A null value lets every server alert through; otherwise it is asked with the alert
	/// identifier.
	/// </summary>
	public Func<string,bool> ShouldShowServerAlert;

	public event System.Action<Panel> OnAlertDidClose;

	/// <summary>
	/// Holds only the alerts whose prefab was assigned, and is what IsAnyOpened, IsAnyAnimating and
	/// OnBackButtonPressed walk.
	/// </summary>
	private List<Feature.Alert> _panelList = new List<Feature.Alert>();
	/// <summary>
	/// Set when a low rating starts a feedback email; the next Email sharing result clears it and
	/// reports WithFeedback on success, NoFeedback otherwise.
	/// </summary>
	bool waitRateFeedback = false;

	protected AlertManager()
	{
	}

	public Feature.Alert Ok {
		get;
		private set;
	}

	public Feature.Alert OkCancel {
		get;
		private set;
	}
	public Feature.Alert RateView {
		get;
		private set;
	}


	void Start()
	{
		Ok = LoadAlert (_okPrefab);
		OkCancel = LoadAlert (_okCancelPrefab);
		RateView = LoadAlert (_ratePrefab);
		// Unassigned prefabs give null from LoadAlert and are dropped here, so the loops over
		// _panelList never meet null.
		_panelList = new List<Feature.Alert>(){Ok, OkCancel, RateView};
		_panelList.RemoveAll(alert => alert == null);

		_notificationCenter = new ServerNotificationCenter(appIdentifier.ApplicationIdentifier, "http://couchdb.example/app-notifications");
		_rateCenter = new RateNotificationCenter(appIdentifier.ApplicationIdentifier, "http://couchdb.example/app-rate");
		// "launch" is the id for app start; the handler below uses each closed panel's
		// NotificationTag as the id.
		ShowServerAlert ("launch");
		_panelManager.OnPanelDidClose += (obj) => {
			ShowServerAlert (obj.NotificationTag);
		};
		Sharing.Instance.onSharingFinished += HandleOnSharingFinished;
	}

	void HandleOnSharingFinished (Evrerel.Sharing.SharingMode mode, Evrerel.Sharing.SharingResult result)
	{
		if (waitRateFeedback && mode == Evrerel.Sharing.SharingMode.Email)
		{
			waitRateFeedback = false;
			bool success =  (Evrerel.Sharing.SharingResult.Success == result);
			_rateCenter.ChangeState(success ? RateNotificationCenter.UserActionType.WithFeedback : RateNotificationCenter.UserActionType.NoFeedback);
		}
	}

	void ShowServerAlert(string id)
	{
		if (IgnoreAlert != null && IgnoreAlert())
			return;

		// The rate center goes first; the server notification center is only tried when TryShow
		// returns false.
		if (!_rateCenter.TryShow (id, ShowRate)) {
			_notificationCenter.TryShowAlert (id, TryShowServerAlertHandler);
		}
	}
	
	private Feature.Alert LoadAlert(Feature.Alert prefab)
	{
		if (prefab == null)
			return null;
		
		// worldPositionStays false keeps the prefab's local layout under _parentTransform; the
		// alert stays hidden until OpenAlert calls Open.
		Feature.Alert alert = Instantiate(prefab.gameObject).GetComponent<Feature.Alert>();
		alert.transform.SetParent (_parentTransform, false);
		alert.gameObject.SetActive (false);
		UIUtils.ChangeStyleRecursively (alert.transform, Styles.Instance.ColorByKey, Styles.Instance.FontSizeByKey);
		// Forwards each alert's close to OnAlertDidClose; Raise does nothing when nobody
		// subscribed.
		alert.OnDidClose += (obj) => {
			OnAlertDidClose.Raise(obj);
		};
		return alert;
	}
	
	// alerts
	public bool ShowAlertOkCancel (string type, string title, string text, Action<string> onAlert = null)
	{
		return ShowAlert (type, title, text, Localization.Localize ("OK"), Localization.Localize ("Cancel"), onAlert);
	}

	public bool ShowAlertOk (string type, string title, string text, Action<string> onAlert = null)
	{
		return ShowAlert (type, title, text, Localization.Localize ("OK"), null, onAlert);
	}

	void TryShowServerAlertHandler(string identifier, string title, string text, string okTitle, string cancelTitle, Action<string> onAlert)
	{
		// Passing through ShowAlert means a server alert is dropped while another alert is open.
		if (ShouldShowServerAlert == null || ShouldShowServerAlert(identifier))
		{
			ShowAlert("ServerNotification", title, text, okTitle, cancelTitle, onAlert);
		}
	}
	public bool IsAnyOpened
	{
		get {
			for (int i = 0; i != _panelList.Count(); i++) {
				if (_panelList[i].IsOpened)
				{
					return true;
				}
			}
			return false;
		}

	}
	public bool IsAnyAnimating
	{
		get {
			for (int i = 0; i != _panelList.Count(); i++) {
				if (_panelList[i].IsAnimating)
				{
					return true;
				}
			}
			return false;
		}
	}
	public bool IsAlertOpened {get; private set;}
	public bool ShowAlert(string type, string title, string text, string okTitle, string cancelTitle, Action<string> onAlert)
	{
		if (IsAlertOpened)
			return false;
		
		Feature.Alert alert;
		// A null cancel title picks the single-button alert, e.g. ShowAlertOk passes null and
		// ShowAlertOkCancel passes the localized "Cancel".
		alert = cancelTitle != null ? OkCancel : Ok;
		alert.type = type;
		alert.Title = title;
		alert.Text = text;
		alert.OkTitle = okTitle;
		alert.CancelTitle = cancelTitle;
		
		// Closing first clears IsAlertOpened before the caller's callback runs, so that callback
		// can open another alert.
		alert.OnAlert = (who) => {
			
			CloseAlert(alert);
			onAlert.Raise(who);
		};
		
		OpenAlert (alert);
		
		return true;
	}
	
	void OpenAlert(Feature.Alert alert)
	{		
		Analytics.LogEvent ("Alert", "Open", alert.type, true);
		// This flag, not IsAnyOpened, is what refuses new alerts; only CloseAlert clears it.
		IsAlertOpened = true;
		alert.Open ();
	}
	
	void CloseAlert(Feature.Alert alert)
	{
		Analytics.LogEvent ("Alert", "Close", alert.type, true);
		IsAlertOpened = false;
		alert.Close ();
	}

	public void ShowRate ()
	{
		// Passing RateResultWithValue selects the int overload of ShowRate, so the chosen star
		// value comes back as a number.
		ShowRate(Localization.Localize("HELP_RATE"), Localization.Localize("RATE_MESSAGE_PATTERN").Replace("%APP_NAME%", Application.productName),
		         Localization.Localize("SUBMIT"), Localization.Localize("NoThanks"),  RateResultWithValue);
	}

	public void RateResultWithValue (int rating)
	{
		RateResultWithValue (rating, true);
	}

	public void RateResultWithValue (int rating, bool filtering)
	{
		Debug.Log ("RateResultWithValue: " + rating);
		{
			// A non-null server value overrides the parameter, so the one-argument overload's true
			// only applies when the center has none.
			if (_rateCenter.filteringEnabled != null)
			{
				filtering = (bool)_rateCenter.filteringEnabled;
			}

			Analytics.LogEvent("Rate", "Click", rating.ToString(), false);

			// E.g. 5 opens the market and records Like; 2 with filtering sends a feedback email; 2
			// without it opens the market and records NoFeedback; any other value, such as 0,
			// records Ignore.
			switch (rating) {
			case 4:
			case 5:
				Market.OpenMarket (Versions.BundleId, false, null, null);
				_rateCenter.ChangeState (RateNotificationCenter.UserActionType.Like);
				break;
			case 1:
			case 2:
			case 3:
				if (filtering) {	
					{
					waitRateFeedback = true;
					// No state change is recorded here; it waits for HandleOnSharingFinished once
					// the email share ends.
					string email = "support@company.example";
					
					string rate_subject = Localization.Localize ("RATE_MAIL_SUBJECT");
					rate_subject = rate_subject.Replace ("%%APPNAME%%", Application.productName);
					// Both templates get the rating as "N/5", e.g. "3/5", and the body ends with
					// the device report after three blank-line breaks.
					rate_subject = rate_subject.Replace ("%%VALUE%%", rating.ToString () + "/5");
					
					string rate_body = Localization.Localize ("RATE_MAIL_BODY");
					rate_body = rate_body.Replace ("%%VALUE%%", rating.ToString () + "/5");
					rate_body = rate_body + "\n\n\n" + Device.GetDeviceDescription();
					Sharing.Instance.ShareEmail (rate_body, null, rate_subject, email);
					}
				} else {
					Market.OpenMarket (Versions.BundleId, false, null, null);
					_rateCenter.ChangeState (RateNotificationCenter.UserActionType.NoFeedback);
				}
				break;
			default:
				_rateCenter.ChangeState (RateNotificationCenter.UserActionType.Ignore);
				break;
			}
		}
	}

	public bool ShowRate(string title, string text, string submitTitle, string cancelTitle, Action<RateNotificationCenter.UserActionType> onSubmit)
	{
		if (IsAlertOpened)
			return false;
		
		// Null when no rate prefab was assigned, in which case nothing opens and false is
		// returned.
		var alert = RateView as Feature.Rate;
		if (alert == null)
		{
			Debug.Log("Can't show rate");
			return false;
		}
		alert.type = "Rate";
		alert.Title = title;
		alert.Text = text;
		alert.CancelTitle = cancelTitle;
		alert.OkTitle = submitTitle;
		
		// This overload reports an action type through OnSubmit, the int overload a value through
		// OnSubmitWithValue; both close the alert before calling back.
		alert.OnSubmit = (RateNotificationCenter.UserActionType rate) => {
			CloseAlert(alert);
			onSubmit.Raise(rate);
		};
		
		OpenAlert (alert);
		
		return true;
	}
	
	public bool ShowRate(string title, string text, string submitTitle, string cancelTitle, Action<int> onSubmit)
	{
		if (IsAlertOpened)
			return false;
		
		var alert = RateView as Feature.Rate;
		if (alert == null)
		{
			Debug.Log("Can't show rate");
			return false;
		}
		alert.type = "Rate";
		alert.Title = title;
		alert.Text = text;
		alert.CancelTitle = cancelTitle;
		alert.OkTitle = submitTitle;
		
		alert.OnSubmitWithValue = (int rate) => {
			CloseAlert(alert);
			onSubmit.Raise(rate);
		};
		
		OpenAlert (alert);
		
		return true;
	}
	
	public RateNotificationCenter RateCenter
	{
		get
		{
			return _rateCenter;
		}
	}
	
	/// <summary>
	/// Forwards the press to every open alert and returns true when at least one was open.
	/// </summary>
	public bool OnBackButtonPressed()
	{
		bool result = false;
		for (int i = 0; i != _panelList.Count (); i++) {
			if(_panelList[i].IsOpened)			
				{
				_panelList[i].OnBackButtonPressed();
				result = true;
			}
		}
		return result;
	}
	
}
}

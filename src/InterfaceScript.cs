/*
 * Runs the main screen of the zodiac viewer. It connects the sky core, object viewer, star graph,
 * ads and panels, owns the tables of menu actions, and drives a full-screen fade between objects.
 * Awake hooks up events, builds the menu, parses any cached config and then requests a fresh copy;
 * Start attaches the button handlers. Moving to another object fades the overlay in, may show an
 * interstitial ad, and asks skyCore to switch. The ObjectChanged event that follows fades the
 * overlay out and refreshes the icon, texts and store button. A flag from the remote config
 * chooses the store listing that the store button opens.
 */
using UnityEngine;
using Evrerel.MathLib;
using Evrerel;
using Evrerel.Interface.Menu;
using Evrerel.Interface;

using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using Evrerel.Network;
using MiniJSON;

public class InterfaceScript : Control, IMenuController
{
    private NewMenuView _menuView;
    [SerializeField]
    private Camera interfaceCamera;

    [SerializeField]
    private SkyCore skyCore;

    [SerializeField]
    private StarGraphAdvanced starGraph;

    [SerializeField]
    private ObjectViewerControl objectViewer;

    [SerializeField]
    private PanelManager panelManager;

    [SerializeField]
    private AlertManager alertManager;

    [SerializeField]
    private AdsScript adsScript;

    [SerializeField]
    private CameraFadeScript _mainFade;

    [SerializeField]
    private Orientation orientation;

    [SerializeField]
    private Button menuButton;

    [SerializeField]
    private Button prevButton;

    [SerializeField]
    private Button nextButton;

    [SerializeField]
    private Evrerel.Interface.Sprite zodiacIcon;

    [SerializeField]
    private SpriteText title;
    
    [SerializeField]
    private SpriteText period;

    [SerializeField]
    private Button starWalk;

    /// <summary>
    /// Maps action names used by menu.json to handlers; CreateMenu rebuilds this table and
    /// _menuResultActions.
    /// </summary>
    private Dictionary<string, Action<string>> _menuActions;
    private Dictionary<string, Func<string, bool>> _menuResultActions;

    /// <summary>
    /// Four label variants for the store button: normal and pressed, each on one line and split
    /// across two lines (see GetButtonStrings).
    /// </summary>
    string[] starStrings;
    /// <summary>
    /// Lets the config be fetched again only on a resume that follows a real pause.
    /// </summary>
    private bool applicationWasPaused;

    string configURL = "http://config.example/zodiac/AndroidConfig";
    /// <summary>
    /// Stays true until a parsed config says otherwise; GoTo uses it to pick the free or the paid
    /// store listing.
    /// </summary>
    bool starFree = true;

    public event Action OrientationChanged;

    void IMenuController.PerformAction(string name, string parameter)
    {
        // An unknown name throws instead of being ignored, so a wrong name in the menu data fails
        // when the item is tapped.
        var action = _menuActions.GetOrElse(name, null);
        if(action != null)
        {
            action(parameter);
            return;
        }
        throw new InvalidOperationException("Invalid menu action: " + name);
    }

    bool IMenuController.PerformResultAction(string name, string parameter)
    {
        var action = _menuResultActions.GetOrElse(name, null);
        if(action != null)
        {
            return action(parameter);
        }
        throw new InvalidOperationException("Invalid menu action: " + name);
    }

    public override void Awake()
    {
        base.Awake();

        Application.targetFrameRate = 60;

        Singleton<Dispatcher>.Instance.Ensure();
        
        Color linkColor = Styles.Instance.ColorByKey("Href");
        string linkHex = HexConverter(linkColor);
        // The pressed link colour is the "#RRGGBB" string with "c0" added as a fourth byte.
        string linkHexPressed = linkHex + "c0";
        starStrings = GetButtonStrings("GoToStarWalk", linkHex, linkHexPressed);

        skyCore.ObjectChanged += () =>
        {
            var name = skyCore.CurrentObject.name;

            // Each icon cell is 20 units wide, so index 3 selects uv_left 60.
            zodiacIcon.uv_left = 20 * skyCore.CurrentIndex;
            zodiacIcon.UpdateMesh();

            title.Text = Localization.Localize("name_"+name, "name");
            period.Text = Localization.Localize("AstrologyDates"+name, "info");
            LayoutButtons();

            Analytics.LogEvent("Object", "Changed");

            // The fade is created by the first object change and runs from 1 towards 0 with a
            // duration of 3. Later changes start from the current value towards 0 with a duration
            // of 0.5, ending the fade-in that GoNextAnimated began.
            if(null == fadeAnimation)
            {
                fadeAnimation = new AnimatedFloat();
                fadeAnimation.StartAnimation(0, 1, Curve.NonLinear, 3);
            }
            else
                fadeAnimation.StartAnimation(0, fadeAnimation.Current, Curve.NonLinear, 0.5f);
        };

        adsScript.OnAdClosed = () =>
        {
            // Clearing isAd releases both StopAnimation holds below.
            isAd = false;
        };

        objectViewer.OnTouch = () =>
        {
            panelManager.CloseAll();
        };
        objectViewer.StopAnimation = () =>
        {
            // Holds the viewer while an ad is showing, or during the first quarter of a fade
            // towards 0 (PartLeft above 0.75).
            return isAd || (fadeAnimation.target == 0 && fadeAnimation.Processing && fadeAnimation.PartLeft > 0.75f);
        };
        starGraph.StopAnimation = () =>
        {
            return isAd || objectViewer.IsStartAnimation;
        };
        panelManager.RegisterPanel<NewMenuView>("Menu/MenuView");

        CreateMenu();

        Audio.IsSoundsOn = () => { return true; };
        Audio.IsMusicOn = () => { return true; };

        HardwareInputManager.BackPressed += OnBackButtonPressed;

        // The cached file is parsed first so starFree is set before the network answers;
        // UpdateConfig then refreshes it in the background.
        string path = ConfigPath();
        if(File.Exists(path))
        {
            ParseConfig(path);
        }

        UpdateConfig(path);
    }

    void OnDestroy()
    {
        HardwareInputManager.BackPressed -= OnBackButtonPressed;
    }

    void OnApplicationPause(bool isPaused)
    {
        // The first callback of a launch has applicationWasPaused false, so only a return from a
        // real pause fetches again.
        if(applicationWasPaused && !isPaused)
        {
            UpdateConfig(ConfigPath());
        }

        applicationWasPaused = isPaused;
    }

    string ConfigPath()
    {
        return Path.Combine(Application.persistentDataPath, "config");
    }

    void UpdateConfig(string path)
    {
        DownloadFile.Load(new Uri(configURL), path, (status) =>
        {
            // NotModified also means the file at path is current, so it is parsed again; other
            // statuses keep the existing value of starFree.
            if(status == DownloadFile.DownloadStatus.Ok || status == DownloadFile.DownloadStatus.NotModified)
            {
                ParseConfig(path);
            }
            else
            {
                Debug.Log("can't load config");
            }
        });
    }

    void ParseConfig(string path)
    {
        string text = Utils.ReadAllText(path);
        if(text == null)
        {
            Debug.Log("load null config");
            return;
        }

        var d = Json.Deserialize(text) as Dictionary<string, object>;
        if(d == null)
        {
            Debug.Log("load bad config\n" + text);
            return;
        }

        // The config must contain a "StarWalk" object with a "free" key.
        var star = d["StarWalk"] as Dictionary<string, object>;
        starFree = Convert.ToBoolean(star["free"]);
        LayoutButtons();
    }

    bool IsURLAccepted(string str)
    {
        return true;
    }

    void OpenMenuUrl(string url)
    {
        switch(url)
        {
            // "notificationSettings" is a reserved token that opens the settings only where
            // supported; any other value is opened as a URL.
            case "notificationSettings":
                if(Singleton<OpenURLManager>.Instance.CanOpenSettings())
                    Singleton<OpenURLManager>.Instance.OpenSettings();
                break;

            default:
                Application.OpenURL(url);
                break;
        }
    }

    void CreateMenu()
    {
        _menuActions = new Dictionary<string, Action<string>>
        {
            { "OpenItem", (x) =>
                {
                    // Rebuilds the menu if the view is missing; that also replaces both action
                    // tables.
                    if(_menuView == null)
                        CreateMenu();

                    _menuView.OpenItem(x, null, false);
                }
            },
            { "OpenUrl", (x) => OpenMenuUrl(x) },
            { "OpenMarket", (x) =>
                {
                    Analytics.LogEvent("MenuItem", "OpenMarket");
                    Market.OpenMarket(x, true, "menu", "Zodiac");
                }
            },
            { "Rate", (_) =>
                {
                    Analytics.LogEvent("MenuItem", "Click", "Rate");
                    Market.OpenMarket(Versions.BundleId);
                }
            },
            { "SendFeedback", (_) => SendFeedback() },
            { "ScrollToRow", (x) =>
                {
                    if(_menuView == null)
                        CreateMenu();

                    // The parameter must be a whole number; Convert.ToInt32 throws FormatException
                    // on any other text.
                    _menuView.ScrollToRow(Convert.ToInt32(x));
                }
            },
            { "RateWithValue", (x) =>
                {
                    var value = Convert.ToInt32(x);
                    alertManager.RateResultWithValue(value);
                }
            }
        };

        _menuResultActions = new Dictionary<string, Func<string, bool>>
        {
            { "Account", IsURLAccepted },
        };

        _menuView = panelManager.GetPanel<NewMenuView>(true);
        _menuView.Init(this, MenuBuilder.Instance, Path.Combine(Application.streamingAssetsPath, "menu.json"));
    }

    void OnBackButtonPressed()
    {
        // The alert manager handles the press first, then the panels; the app quits only when
        // neither one handled it.
        if(!Singleton<AlertManager>.Instance.OnBackButtonPressed() && !panelManager.OnBackButtonPressed())
            Application.Quit();
    }

    string[] GetButtonStrings(string tag, string linkHex, string linkHexPressed)
    {
        // Returns [0] normal and [1] pressed on one line, and [2] and [3] the same with a line
        // break before the "<color" tag. For the template "Go <color=%LINK_COLOR%>App</color>" the
        // index is 3, so strs[2] is "Go \n<color=#RRGGBB>App</color>".
        string[] strs = new string[4];

        var text = Localization.Localize(tag);
        strs[0] = text.Replace("%LINK_COLOR%", linkHex);
        strs[1] = text.Replace("%LINK_COLOR%", linkHexPressed);
        // The offset comes from the template before replacement and is inserted into both replaced
        // strings.
        int index = text.IndexOf("<color");
        strs[2] = strs[0].Insert(index, "\n");
        strs[3] = strs[1].Insert(index, "\n");
        return strs;
    }

    // Use this for initialization
    void Start ()
    {
        // Each button closes any open panels before it acts.
        menuButton.OnButtonClick = (_) =>
        {
            panelManager.CloseAll();
            panelManager.Open<NewMenuView>();
        };

        prevButton.OnButtonClick = (_) =>
        {
            panelManager.CloseAll();
            GoNextAnimated(-1);
        };

        nextButton.OnButtonClick = (_) =>
        {
            panelManager.CloseAll();
            GoNextAnimated(1);
        };

        // starFree is read when the button is clicked, so a later config update applies without
        // rebinding.
        starWalk.OnButtonClick = (_) => { GoTo("StarWalk2", "starwalk2", starFree); };

        UIUtils.ChangeStyleRecursively(transform, Styles.Instance.ColorByKey, Styles.Instance.FontSizeByKey);
        
		Singleton<NotificationScript>.Instance.Receive += (object a, NotificationEventArgs b) =>
		{
			Debug.Log("RemotePushAccepted");
		};
    }

    string HexConverter(Color c)
    {
        // Each channel is rounded to 0..255: a channel of 0.5 gives 128, written "80". Alpha is
        // dropped.
        int r = (int)(255f * c.r + 0.5f);
        int g = (int)(255f * c.g + 0.5f);
        int b = (int)(255f * c.b + 0.5f);
        return "#" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
    }
		
    AnimatedFloat fadeAnimation;
    bool isAd;
    void GoNextAnimated(int skip)
    {
        // Clicks do nothing until the first ObjectChanged has created the fade.
        if(fadeAnimation == null)
            return;

        fadeAnimation.OnFinish = () =>
            {
                // An ad is due when moving forward from index 5 or 11, where the next index is a
                // multiple of 6, or when moving backward from index 0, 6 or 12.
                isAd = (skip > 0 && MathEx.Remainder(skyCore.CurrentIndex + 1, 6) == 0) ||
                        (skip < 0 && MathEx.Remainder(skyCore.CurrentIndex, 6) == 0);
                // The ad is shown only if one is ready; isAd then stays true until OnAdClosed.
                if(isAd)
                    isAd = adsScript.ReadyToShowInterstitial();
                if(isAd)
                    adsScript.TurnInterstitial();

                // The handler removes itself so later fades do not switch objects again.
                fadeAnimation.OnFinish = null;
                skyCore.GoNext(skip);
            };

        // Fades the overlay in, from its current alpha towards 1, over 0.5; the switch happens
        // only when that run finishes.
        fadeAnimation.StartAnimation(1, fadeAnimation.Current, Curve.NonLinear, 0.5f);
    }
		
    // Update is called once per frame
    void Update()
    {
        // An orthographic size of half the screen height gives one world unit per pixel.
        interfaceCamera.orthographicSize = Screen.height / 2f;

        MouseManager.Update();
        HardwareInputManager.Update();

        if(fadeAnimation != null && fadeAnimation.Processing)
        {
            // The step is capped at 0.03 s, so a long frame moves the fade forward by no more than
            // that.
            float alpha = fadeAnimation.Update(Mathf.Min(Time.deltaTime, 0.03f));
            _mainFade.color = new Color(_mainFade.color.r, _mainFade.color.g, _mainFade.color.b, alpha);
            // The overlay is drawn only while alpha is above zero and is switched off once alpha
            // reaches exactly zero.
            if(alpha > 0 && !_mainFade.enabled)
                _mainFade.enabled = true;
            else if(alpha == 0 && _mainFade.enabled)
                _mainFade.enabled = false;
        }
        Layout();
    }

    void LayoutButtons()
    {
        // The store button is always shown; only its label and size are recomputed.
        LayoutTextButton(starWalk, starStrings, true);

        Layout();
    }

    void LayoutTextButton(Button textButton, string[] buttonStrings, bool show)
    {
        textButton.SetActive(show);
        if(!show)
            return;

        SpriteText normal = textButton.normalControl as SpriteText;
        var rect = normal.size;

        float realWidth = rect.x;

        float width1 = normal.GetTextWidthForCharacterSize(buttonStrings[0], normal.RealCharacterSize);
        float width2 = normal.GetTextWidthForCharacterSize(buttonStrings[2], normal.RealCharacterSize);

        // The split label is used only when the one-line label overflows and the split one fits.
        // For example, with an available width of 200, a one-line width of 250 and a split width
        // of 150, strings 2 and 3 are used.
        int index = (width1 > realWidth && width2 < realWidth) ? 2 : 0;


        (textButton.normalControl as SpriteText).Text = buttonStrings[index];
        (textButton.pressedControl as SpriteText).Text = buttonStrings[index + 1];

        normal.SetExpectedWidth(textButton.size.x);
        // The button takes the label's design size, with the height rounded up to a whole unit.
        normal.DesignSize.y = Mathf.Ceil(normal.DesignSize.y);
        textButton.DesignSize = normal.DesignSize;
    }


    void GoTo(string name, string urlPrefix, bool free)
    {
        panelManager.CloseAll();

        var url = "://select/typeID=3&objectID=" + skyCore.CurrentObject.id;
        string mainIdentifier = "com.vitotechnology." + name;
        // Tries the paid app first, then the free one, and opens the store only if neither is
        // installed.
        if(Market.IsAppInstalled(mainIdentifier))
        {
            Analytics.LogEvent("Market", "OpenApp", name);

            Application.OpenURL(urlPrefix + url);
            return;
        }

        string identifier = mainIdentifier + "Free";
        if(Market.IsAppInstalled(identifier))
        {
            Analytics.LogEvent("Market", "OpenApp", name + "Free");
            Application.OpenURL(urlPrefix + "free" + url);
            return;
        }

        Analytics.LogEvent("Market", "OpenStore", name + (free ? "Free" : string.Empty));
        // The config flag chooses which listing the store opens.
        Market.OpenMarket(free ? identifier : mainIdentifier, true, "affiliate", "Zodiac");
    }

    void SendFeedback()
    {
        Analytics.LogEvent("MenuItem", "Click", "Feedback");
        Sharing.Instance.ShareEmail(Device.GetDeviceDescription(), null, "Support", "support@support.example");
    }


    #region MenuButtons
    /// <summary>
    /// Menu items are always enabled, each default row is 48 high, and value controls are not
    /// backed here.
    /// </summary>
    public bool IsItemEnabled(string name)
    {
        return true;
    }

    public void PlayClick()
    {
        Audio.PlayClick();
    }

    public float DefaultItemHeight
    {
        get { return 48; }
    }

    public bool GetBoolean(string name)
    {
        return false; // Control is not supported
    }

    public void SetBoolean(string name, bool value)
    {
        // not supported
    }

    public string GetString(string name)
    {
        return string.Empty; // Control is not supported
    }

    public void SetString(string name, string value)
    {
        // not supported
    }

    public float GetFloat(string name)
    {
        return 0.0f; // not supported
    }

    public void SetFloat(string name, float value)
    {
        // not supported
    }
    #endregion
}

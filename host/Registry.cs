/*
 * Registers builders for scenes and prefab paths with Application and Resources, so that a later
 * load by name or path gets a freshly built object tree. BuildMain assembles the "Main" scene
 * while it is inactive, fills each component's fields through Wire, and activates it at the end.
 * Part, Text, Labelled, Image, Dialog and Surface are the shared building blocks; Surface also
 * registers its builder under "Prefabs/Solar/Surface/" plus the name and returns it, so a caller
 * can extend what it builds. Interface fetches the alert prefabs through Resources.Load, so it
 * relies on Register having already registered those paths.
 */
using System;
using UnityEngine;
using Evrerel.Interface;
using Evrerel.Interface.Feature;
using Evrerel.Interface.Menu;
using Evrerel.Sky;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The stand-in for the project's asset files: every prefab the code loads by path, built from the
/// project's classes and wired as the inspector would wire them.
/// </summary>
public static class Registry {
	/// <summary>
	/// Set on the first call; any later call to Register returns before registering anything again.
	/// </summary>
	static bool registered;

	public static void Register() {
		if (registered) {
			return;
		}
		registered = true;
		// Only delegates are handed over here; no scene object is built until its scene is loaded.
		Application.RegisterScene("Splash", () => new GameObject("RunApplication").AddComponent<RunApplication>());
		Application.RegisterScene("Main", BuildMain);
		// The background uses Scale.PARENT, so it follows its parent's size, while the logo keeps
		// its 100 by 40 design size.
		Resources.RegisterPrefab("LoadingScreen/LoadingCamera", () => {
			var go = new GameObject("LoadingCamera");
			go.AddComponent<Camera>().orthographic = true;
			var loading = go.AddComponent<LoadingCamera>();
			loading.background = Image("Background", go.transform, new Vector2(64, 64), Control.Scale.PARENT);
			loading.logo = Image("Logo", go.transform, new Vector2(100, 40), Control.Scale.NONE);
			return go;
		});
		// The second argument is the loader component added to the surface object; null adds none.
		Surface<SpriteSurface>("AtlasSurface", null);
		Surface<CloudsSurface>("BumpCloudsSurface", typeof(LodResourceLoaderObject));
		Surface<SolidSurface>("BumpSurface", typeof(LodResourceLoaderObject));
		Surface<CometSurface>("CometlSurface", typeof(LodResourceLoaderObject));
		// The builder that Surface returns makes the plain surface object, and a "tail" child with
		// a PlainLineMesh is then attached to it and set on the surface.
		Resources.RegisterPrefab("Prefabs/Solar/Surface/CometPointTailSurface", () => {
			var surface = Surface<CometTailSurface>("CometPointTailSurface", null)();
			surface.GetComponent<CometTailSurface>().tail = Part("tail", surface.transform).AddComponent<PlainLineMesh>();
			return surface;
		});
		Surface<FakeLandSurface>("FakeLandSurface", typeof(PrefabResourceLoaderObject));
		// o1 has three material slots and carries a disabled EffectSun; o2 has two slots.
		Resources.RegisterPrefab("Prefabs/Solar/Surface/InteriorSurface", () => {
			var surface = Surface<InteriorSurface>("InteriorSurface", null)();
			var interior = surface.GetComponent<InteriorSurface>();
			interior.o1 = Part("o1", surface.transform, 3);
			interior.o1.AddComponent<EffectSun>().enabled = false;
			interior.o2 = Part("o2", surface.transform, 2);
			return surface;
		});
		Surface<SpriteSurface>("MissionSurface", null);
		Surface<SolidSurface>("MoonSurface", typeof(LodResourceLoaderObject));
		Surface<SolidSurface>("PanoramaSurface", typeof(LodResourceLoaderObject));
		Surface<SpriteSurface>("PointSurface", null);
		Surface<SolidSurface>("RingSurface", typeof(LodResourceLoaderObject));
		Surface<SpriteSurface>("ShadowSurface", null);
		Surface<SmallSurface>("SmallSurface", typeof(LodResourceLoaderObject));
		Surface<SolidSurface>("SolidSurface", typeof(LodResourceLoaderObject));
		Surface<SolidSurface>("SunSurface", typeof(LodResourceLoaderObject));
		Surface<HDSurface>("HDSurface", null);
		Surface<SpriteSurface>("MissionsSurface", null);
		Surface<SolidSurface>("SaturnSurface", typeof(LodResourceLoaderObject));
		Surface<SolidSurface>("UranusSurface", typeof(LodResourceLoaderObject));
		Resources.RegisterPrefab("Solar/Landings/Moon/FakeSurface", () => Part("FakeSurface", null));
		// The sleigh part holds two particle systems, each emitting at a rate of 20.
		Resources.RegisterPrefab("Prefabs/Sky/SantaModel", () => {
			var model = new GameObject("SantaModel");
			var sleigh = Part("tw_santa_mid", model.transform);
			Part("Particle System Left", sleigh.transform).AddComponent<ParticleSystem>().emissionRate = 20;
			Part("Particle System Right", sleigh.transform).AddComponent<ParticleSystem>().emissionRate = 20;
			return model;
		});
		// Its loader points at "Prefabs/Sky/SantaModel" in Resources, the model registered just
		// above. The private prefabLoader field is filled through Wire.
		Resources.RegisterPrefab("Prefabs/Sky/Santa", () => {
			var go = new GameObject("Santa");
			go.AddComponent<AudioSource>().clip = new AudioClip { name = "Jingle" };
			var loader = go.AddComponent<PrefabResourceLoaderObject>();
			loader.sourcePath = "Prefabs/Sky/SantaModel";
			loader.sourceType = ResourceSourceType.Resources;
			Wire(go.AddComponent<SantaGameObject>(), "prefabLoader", loader);
			return go;
		});
		Resources.RegisterPrefab("Solar/Satellites/Models/Default", () => {
			var model = new GameObject("Default");
			Part("Body", model.transform);
			Part("Panels", model.transform);
			return model;
		});
		// Both alerts use the same Dialog layout and differ only in their object name.
		Resources.RegisterPrefab("Prefabs/Interface/Alerts/Ok", () => Dialog<Alert>("Ok"));
		Resources.RegisterPrefab("Prefabs/Interface/Alerts/OkCancel", () => Dialog<Alert>("OkCancel"));
		Resources.RegisterPrefab("Prefabs/Interface/Alerts/Rate", () => {
			var go = Dialog<Rate>("Rate");
			var rate = go.GetComponent<Rate>();
			// The loop fills the stars array that Rate itself allocates, so the star count comes
			// from Rate. Each star sits at x = 60 * (i - 2), so stars 0, 1 and 2 land at -120, -60
			// and 0.
			for (int i = 0; i < rate.stars.Length; i++) {
				rate.stars[i] = Labelled("Star" + (i + 1), go.transform);
				rate.stars[i].DesignSize = new Vector2(48, 48);
				rate.stars[i].BorderMin = new Vector2(60 * (i - 2), -10);
			}
			return go;
		});
		Resources.RegisterPrefab("Prefabs/Interface/Menu/MenuView", MenuView);
		// Caption text uses character size 12 and has no parent.
		Resources.RegisterPrefab("Prefabs/Captions/CaptionText", () => Text<Caption>("CaptionText", null, 12).gameObject);
	}

	/// <summary>
	/// The scene "Main": the sky viewer with its figure, labels, picture and cameras, the Milky
	/// Way, the camera effects router, the low-memory listener, and the interface with its buttons,
	/// panels and alerts, wired as the inspector wires them; built inactive and started at once, as
	/// a loaded scene starts.
	/// </summary>
	static void BuildMain() {
		var main = new GameObject("Main");
		// Kept inactive until the last line, so that no component's Awake or OnEnable runs before
		// Wire has set its fields. SetActive(true) at the end then starts them all together.
		main.SetActive(false);
		// Lower depths draw first: Gala at 0, main at 1, the effects camera at 1.5 and the
		// interface at 2, so the interface is drawn over everything.
		var mainCamera = NewCamera("MainCamera", main.transform, 1);
		var galaCamera = NewCamera("GalaCamera", main.transform, 0);
		var interfaceCamera = NewCamera("InterfaceCamera", main.transform, 2);
		interfaceCamera.orthographic = true;

		var gala = new GameObject("Gala");
		gala.transform.SetParent(main.transform, false);
		// The faces of a box round the Gala camera, each turned to show its front (local up) to it.
		var faces = new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };
		for (int i = 0; i < 6; i++) {
			var plane = Part("Plane" + i, gala.transform).transform;
			// For face 0 (right) the plane sits at (1024, 0, 0), and its local up is turned to
			// point left, back toward the camera at the origin.
			plane.localPosition = faces[i] * 1024;
			plane.localRotation = Quaternion.FromToRotation(Vector3.up, -faces[i]);
		}
		// The box corners lie about 1024 * 1.732, roughly 1774 units, from the camera, inside this
		// far plane.
		galaCamera.farClipPlane = 2048;
		gala.AddComponent<Evrerel.GalaScript>();

		// The effects router: a camera of its own, drawn after the sky's cameras and before the
		// interface's, that renders the sky's cameras through the effects before it draws.
		var effects = NewCamera("EffectsCamera", main.transform, 1.5f);
		// Clearing nothing keeps what the lower-depth cameras have already drawn.
		effects.clearFlags = CameraClearFlags.Nothing;
		effects.gameObject.AddComponent<BloomOptimized>();
		effects.gameObject.AddComponent<Tonemapping>();
		effects.gameObject.AddComponent<BlurOptimized>();
		var router = effects.gameObject.AddComponent<CamerasEffectsManager>();
		// Listed in depth order: Gala (0) first, then main (1).
		router.mainCameras.Add(galaCamera);
		router.mainCameras.Add(mainCamera);
		// The object's name matters, because the host's lowmemory command addresses
		// WarningCallback to an object with this name.
		new GameObject("MemoryWarningListener").AddComponent<MemoryWarningListener>().transform.SetParent(main.transform, false);

		var sky = new GameObject("Sky");
		sky.transform.SetParent(main.transform, false);
		var figure = Figure<StarGraphAdvanced>();
		figure.transform.SetParent(sky.transform, false);
		var image = Part("Image", sky.transform);
		image.AddComponent<ConstellationBlink>();
		var captions = new GameObject("Captions").AddComponent<InfoCaptions>();
		captions.transform.SetParent(sky.transform, false);
		var viewer = new GameObject("Viewer").AddComponent<ObjectViewerControl>();
		viewer.transform.SetParent(sky.transform, false);
		// Fields that Wire sets are filled by reflection, which also reaches private ones. The
		// others are public and set directly. Viewer and SkyCore hold references to each other.
		var skyCore = sky.AddComponent<SkyCore>();
		Wire(skyCore, "image", image);
		Wire(skyCore, "starGraph", figure);
		Wire(skyCore, "captions", captions);
		skyCore.viewerControl = viewer;
		skyCore.mainCamera = mainCamera;
		skyCore.galaCamera = galaCamera;
		viewer.skyCore = skyCore;

		// Interface activates its root while it has no parent, so its managers wake at once. Once
		// parented here it sits under the still-inactive main.
		var ui = Interface();
		ui.transform.SetParent(main.transform, false);
		// The object name "Screen" is the parent that the host's Path drops when it prints a
		// text's path.
		var screen = new GameObject("Screen");
		screen.transform.SetParent(main.transform, false);
		// Menu, prev and next take three different corners, each 16 units in from its two anchored
		// sides.
		var menu = Labelled("menu", screen.transform);
		Place(menu, Control.anchor.MIN_SIDE, Control.anchor.MAX_SIDE, new Vector2(16, 16));
		var prev = Labelled("prev", screen.transform);
		Place(prev, Control.anchor.MIN_SIDE, Control.anchor.MIN_SIDE, new Vector2(16, 16));
		var next = Labelled("next", screen.transform);
		Place(next, Control.anchor.MAX_SIDE, Control.anchor.MIN_SIDE, new Vector2(16, 16));
		var sister = Labelled("sisterApp", screen.transform);
		// Besides the "Label" that Labelled gives every button, this one also gets a text for its
		// pressed state.
		sister.pressedControl = Text("Pressed", sister.transform);
		sister.DesignSize = new Vector2(300, 48);
		// Laid out in the editor: the scene keeps the size, which the script reads before its
		// first layout.
		sister.size = sister.DesignSize * Control.PixelScale;
		Place(sister, Control.anchor.CENTER, Control.anchor.MIN_SIDE, new Vector2(0, 80));
		var title = Text("title", screen.transform);
		// Title, period and icon stack inward from the y anchor's MAX_SIDE, at offsets of 24, 64
		// and 100.
		Place(title, Control.anchor.CENTER, Control.anchor.MAX_SIDE, new Vector2(0, 24));
		var period = Text("period", screen.transform);
		Place(period, Control.anchor.CENTER, Control.anchor.MAX_SIDE, new Vector2(0, 64));
		var icon = Image("zodiacIcon", screen.transform, new Vector2(20, 20), Control.Scale.NONE);
		Place(icon, Control.anchor.CENTER, Control.anchor.MAX_SIDE, new Vector2(0, 100));

		// Every reference below is set through Wire, so each string must name a field declared on
		// InterfaceScript itself.
		var interfaceScript = screen.AddComponent<InterfaceScript>();
		Wire(interfaceScript, "interfaceCamera", interfaceCamera);
		Wire(interfaceScript, "skyCore", skyCore);
		Wire(interfaceScript, "starGraph", figure);
		Wire(interfaceScript, "objectViewer", viewer);
		Wire(interfaceScript, "panelManager", ui.GetComponent<PanelManager>());
		Wire(interfaceScript, "alertManager", ui.GetComponent<AlertManager>());
		Wire(interfaceScript, "adsScript", new GameObject("Ads").AddComponent<AdsScript>());
		// The fade overlay is added to the main camera's object, so it covers that camera's
		// picture.
		Wire(interfaceScript, "_mainFade", mainCamera.gameObject.AddComponent<CameraFadeScript>());
		Wire(interfaceScript, "orientation", screen.AddComponent<Orientation>());
		Wire(interfaceScript, "menuButton", menu);
		Wire(interfaceScript, "prevButton", prev);
		Wire(interfaceScript, "nextButton", next);
		Wire(interfaceScript, "zodiacIcon", icon);
		Wire(interfaceScript, "title", title);
		Wire(interfaceScript, "period", period);
		Wire(interfaceScript, "starWalk", sister);
		main.SetActive(true);
	}

	/// <summary>
	/// The camera is parented without keeping its world position, and the depth sets its draw
	/// order.
	/// </summary>
	static Camera NewCamera(string name, Transform parent, float depth) {
		var camera = new GameObject(name).AddComponent<Camera>();
		camera.transform.SetParent(parent, false);
		camera.depth = depth;
		return camera;
	}

	static void Place(Control control, Control.anchor x, Control.anchor y, Vector2 border) {
		// The anchor array holds the x anchor first, then the y anchor; BorderMin is the offset
		// from those anchors.
		control.Anchor = new[] { x, y };
		control.BorderMin = border;
	}

	static Evrerel.Interface.Sprite Image(string name, Transform parent, Vector2 size, Control.Scale scale) {
		// The sprite gets its own mesh filter and a renderer whose material uses the "Sprite"
		// shader.
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprite"));
		var sprite = go.AddComponent<Evrerel.Interface.Sprite>();
		sprite.DesignSize = size;
		sprite.relativeScale = scale;
		return sprite;
	}

	/// <summary>
	/// The interface root as the scene holds it: the panel manager, and the alert manager with its
	/// three alerts and the app's id.
	/// </summary>
	public static GameObject Interface() {
		var root = new GameObject("Interface");
		// Inactive while its managers are wired, for the same reason BuildMain starts inactive.
		root.SetActive(false);
		var panels = root.AddComponent<PanelManager>();
		// The panel manager's private parent field is set to the root, so panels are created under
		// it.
		Wire(panels, "_parentTransform", root.transform);
		var alerts = root.AddComponent<AlertManager>();
		Wire(alerts, "_panelManager", panels);
		// Each alert prefab is built through the Resources path registered in Register.
		Wire(alerts, "_okPrefab", Resources.Load<Alert>("Prefabs/Interface/Alerts/Ok"));
		Wire(alerts, "_okCancelPrefab", Resources.Load<Alert>("Prefabs/Interface/Alerts/OkCancel"));
		Wire(alerts, "_ratePrefab", Resources.Load<Rate>("Prefabs/Interface/Alerts/Rate"));
		// Set directly here, while the panel manager's field of the same name goes through Wire.
		alerts._parentTransform = root.transform;
		alerts.appIdentifier = root.AddComponent<AppIdentifier>();
		Wire(alerts.appIdentifier, "_appId", "zodiac");
		root.SetActive(true);
		return root;
	}

	/// <summary>
	/// A dialog: its title, its text, and its OK and cancel buttons.
	/// </summary>
	static GameObject Dialog<T>(string name) where T : Alert {
		// Title at y 100 and text at 50, with OK and Cancel side by side at x -90 and 90, y -80.
		var go = new GameObject(name);
		var alert = go.AddComponent<T>();
		alert.titleText = Text("Title", go.transform);
		alert.titleText.BorderMin = new Vector2(0, 100);
		alert.messageText = Text("Text", go.transform);
		alert.messageText.BorderMin = new Vector2(0, 50);
		alert.okButton = Labelled("Ok", go.transform);
		alert.okButton.BorderMin = new Vector2(-90, -80);
		alert.cancelButton = Labelled("Cancel", go.transform);
		alert.cancelButton.BorderMin = new Vector2(90, -80);
		return go;
	}

	/// <summary>
	/// The menu: its title over the rows in a content control, and the inactive row it copies.
	/// </summary>
	static GameObject MenuView() {
		// The title lives inside Content together with the rows. The row template sits outside
		// Content and is kept inactive, so it is never shown itself.
		var go = new GameObject("MenuView");
		var menu = go.AddComponent<NewMenuView>();
		var content = new GameObject("Content");
		content.transform.SetParent(go.transform, false);
		menu.content = content.AddComponent<Control>();
		menu.titleText = Text("Title", content.transform);
		Place(menu.titleText, Control.anchor.CENTER, Control.anchor.MAX_SIDE, new Vector2(0, 16));
		menu.rowTemplate = Labelled("Row", go.transform);
		menu.rowTemplate.DesignSize.x = 480;
		menu.rowTemplate.SetActive(false);
		return go;
	}

	/// <summary>
	/// Plain texts use character size 16.
	/// </summary>
	static SpriteText Text(string name, Transform parent) {
		return Text<SpriteText>(name, parent, 16);
	}

	static T Text<T>(string name, Transform parent, float characterSize) where T : SpriteText {
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		// No MeshRenderer is added here, so the GetComponent call below depends on adding T having
		// brought one along.
		var text = go.AddComponent<T>();
		text.font = new Font("Default");
		text.characterSize = characterSize;
		go.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("GUI/Text Shader"));
		return text;
	}

	/// <summary>
	/// Every button is 160 by 48 at design size, and its visible text is a child named "Label".
	/// </summary>
	static Button Labelled(string name, Transform parent) {
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		var button = go.AddComponent<Button>();
		button.DesignSize = new Vector2(160, 48);
		button.normalControl = Text("Label", go.transform);
		return button;
	}

	/// <summary>
	/// The constellation figure: its three meshes, the stars, the lines and the background stars.
	/// </summary>
	public static T Figure<T>() where T : StarGraph {
		// The three mesh children are created before the figure component, and the object is
		// activated only afterwards, so the component first wakes with them already present.
		var go = new GameObject("StarGraph");
		go.SetActive(false);
		Part("Vertices", go.transform);
		Part("Lines", go.transform);
		Part("FakeStars", go.transform);
		var figure = go.AddComponent<T>();
		go.SetActive(true);
		return figure;
	}

	/// <summary>
	/// Sets a field the inspector sets, private ones too.
	/// </summary>
	static void Wire(object component, string field, object value) {
		// GetField returns null for a misspelt name, which makes SetValue throw
		// NullReferenceException. Private fields declared in a base class are not found, because
		// NonPublic lookup sees only the runtime type's own private fields.
		component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(component, value);
	}

	/// <summary>
	/// A surface prefab: its mesh, renderer and loader, and the surface wired to them.
	/// </summary>
	static Func<GameObject> Surface<T>(string name, Type loader) where T : BaseSurface {
		// A closure over name and loader: each call builds a new object, with a MeshFilter and
		// MeshRenderer coming from Part.
		Func<GameObject> build = () => {
			var go = Part(name, null);
			if (loader != null) {
				// A loader given as a Type is added by that type, so it must be a component type.
				go.AddComponent(loader);
				if (loader == typeof(PrefabResourceLoaderObject)) {
					go.GetComponent<PrefabResourceLoaderObject>().sourcePath = string.Empty;
				}
			}
			var surface = go.AddComponent<T>();
			surface.meshFilter = go.GetComponent<MeshFilter>();
			surface.meshRenderer = go.GetComponent<MeshRenderer>();
			return go;
		};
		// Registered under the fixed surface folder plus the name, and also returned, so a caller
		// can build the plain object and add to it.
		Resources.RegisterPrefab("Prefabs/Solar/Surface/" + name, build);
		return build;
	}

	/// <summary>
	/// An object with a mesh and a renderer of that many materials.
	/// </summary>
	public static GameObject Part(string name, Transform parent, int materials = 1) {
		var go = new GameObject(name);
		// A null parent leaves the object at the root. materials = 0 gives a renderer with an
		// empty material array.
		go.transform.SetParent(parent, false);
		go.AddComponent<MeshFilter>();
		var slots = new Material[materials];
		for (int i = 0; i < materials; i++) {
			// Each slot gets its own new material using the "Surface/Planet" shader.
			slots[i] = new Material(Shader.Find("Surface/Planet"));
		}
		go.AddComponent<MeshRenderer>().sharedMaterials = slots;
		return go;
	}
}

/*
 * Keeps one lazily created instance per registered Panel type, loading its prefab on first request
 * and forwarding each panel's open and close events to manager-level events. Callers first
 * register a type with a prefab path, then open, close or query panels through the generic
 * methods. Loaded panels are kept both in a type-keyed dictionary and in a list in load order, and
 * the Any queries and back button handling walk that list. An Orientation change re-sizes every
 * loaded panel that is not closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evrerel.Cartography;
using Evrerel.StarAtlas.Assets;
using UnityEngine;

namespace Evrerel.Interface
{	
	public class PanelManager : MonoBehaviour
	{
        [SerializeField]
        private Transform _parentTransform;

        /// <summary>
        /// Filled only by RegisterPanel; LoadPanel reads the prefab path from here, so a type must
        /// be registered before its first load or the dictionary indexer throws.
        /// </summary>
        private Dictionary<Type, string> _panelsPaths = new Dictionary<Type, string>();

        private Dictionary<Type, Panel> _panels = new Dictionary<Type, Panel>();
        /// <summary>
        /// Holds the same panels as _panels in the order GetPanel first loaded them; the index
        /// loops below walk this list.
        /// </summary>
        private List<Panel> _panelList = new List<Panel>();

        public Orientation orientation;

        private float screenWidth;
        private float screenHeight;
        public event Action<Panel> OnPanelLoaded;
        public event Action<Panel> OnPanelWillOpen;
        public event Action<Panel> OnPanelDidOpen;
        public event Action<Panel> OnPanelWillClose;
        public event Action<Panel> OnPanelDidClose;
        public event Action<object, float, Panel> OpenCloseProgressChanged;

        /// <summary>
        /// Paired with the unsubscription in OnDestroy; orientation has to be assigned before Awake
        /// runs, otherwise UpdatePanels is never triggered by orientation changes.
        /// </summary>
        private void Awake()
	    {
            if (orientation != null)
            {
                orientation.OrientationChanged += UpdatePanels;
            }
        }

        private void OnDestroy()
		{
            if (orientation != null)
            {
                orientation.OrientationChanged -= UpdatePanels;
            }
        }
		
		/// <summary>
		/// Dictionary.Add throws if the same panel type is registered twice.
		/// </summary>
		public void RegisterPanel<T>(string path) where T : Panel
        {
            _panelsPaths.Add(typeof(T), path);
        }

		/// <summary>
		/// With load set to false, a panel that was never loaded yields null instead of being
		/// created; IsOpen relies on this so that querying does not instantiate anything.
		/// </summary>
		public T GetPanel<T> (bool load = true) where T : Panel
        {
            var type = typeof(T);
            var panel = _panels.GetOrElse(type, null);
            if (panel == null && load)
            {
                panel = LoadPanel<T>();
                _panels[type] = panel;
                _panelList.Add(panel);
            }

            return panel as T;
        }

        private T LoadPanel<T>() where T : Panel
        {
            var path = _panelsPaths[typeof(T)];

            // The path is relative to Prefabs/Interface under Resources, for example path
            // "Map/Legend" loads Prefabs/Interface/Map/Legend and the panel is named Legend.
            var panel = Instantiate(Resources.Load<GameObject>("Prefabs/Interface/" + path)).GetComponent<T>();
            panel.name = Path.GetFileName(path);

            panel.gameObject.transform.parent = _parentTransform;
            UIUtils.ChangeStyleRecursively(panel.transform, Styles.Instance.ColorByKey, Styles.Instance.FontSizeByKey);
            // Loaded panels start inactive, so OnPanelLoaded listeners see them before they are
            // shown.
            panel.gameObject.SetActive(false);
            OnPanelLoaded.Raise(panel);

            // The handlers capture the panel itself, so analytics events and screen names use its
            // runtime type name.
            panel.OnWillOpen += delegate(Panel x)
            {
                Analytics.LogEvent("Screen", "Open " + panel.GetType().Name, true);
                OnPanelWillOpen.Raise(x);
                Analytics.LogScreen(panel.GetType().Name);
            };
            panel.OnDidOpen += x => OnPanelDidOpen.Raise(x);
            panel.OnWillClose += x => OnPanelWillClose.Raise(x);
            panel.OnDidClose += delegate(Panel x)
            {
                Analytics.LogEvent("Screen", "Close " + panel.GetType().Name, true);
                OnPanelDidClose.Raise(x);
            };

            return panel;
        }

        public IEnumerable<Panel> Panels
        {
            get
            {
                return _panels.Values;
            }
        }

		private void Update()
		{}

		public void Open<T> () where T : Panel
        {
            var panel = GetPanel<T>();
            panel.Open();
        }

		/// <summary>
		/// A panel that was never loaded is loaded here first, because GetPanel is called with load
		/// left true, and is then closed.
		/// </summary>
		public void Close<T>() where  T : Panel
		{
		    var panel = GetPanel<T>();
		    panel.Close();
        }

		/// <summary>
		/// Only panels already loaded are visited; registered but unloaded types are not touched.
		/// </summary>
		public void CloseAll()
        {
            foreach (var panel in Panels)
            {
                panel.Close();
            }
	    }

		public bool IsOpen<T>() where T : Panel
        {
            var panel = GetPanel<T>(false);
            return panel != null && panel.IsOpened;
        }

        public bool IsAnyOpened
        {
            get
            {
                for (var i = 0; i != _panelList.Count(); i++)
                {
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
		    get
		    {
                for (var i = 0; i != _panelList.Count(); i++)
                {
                    if (_panelList[i].IsAnimating)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Compares the exact runtime type, so an open panel whose class derives from T still
        /// counts as another panel.
        /// </summary>
        public bool IsAnyOpenExceptOne<T>() where T : Panel
        {
            for (var i = 0; i != _panelList.Count(); i++)
            {
                if (_panelList[i].IsOpened && _panelList[i].GetType() != typeof(T))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsAnyOpeningExceptOne<T>() where T : Panel
        {
            for (var i = 0; i != _panelList.Count(); i++)
            {
                if (_panelList[i].IsOpening && _panelList[i].GetType() != typeof(T))
                {
                    return true;
                }
            }
            return false;
        }
		
		protected virtual void OnOpenCloseProgressChanged(float openCloseProgress, Panel panel)
		{
            if (OpenCloseProgressChanged != null)
            {
                OpenCloseProgressChanged(this, openCloseProgress, panel);
            }
        }
        
		/// <summary>
		/// Panels that are not closed get InitSize, so a panel that is opening or closing is
		/// re-sized as well as a fully open one.
		/// </summary>
		public void UpdatePanels()
		{
            foreach (var panel in Panels)
            {
                if (!panel.IsClosed)
                {
                    panel.InitSize();
                }
            }
        }

        /// <summary>
        /// Every opened panel receives the back press, not only one; the result is true if at least
        /// one panel received it.
        /// </summary>
        public bool OnBackButtonPressed()
        {
            bool consumed = false;
            for (var i = 0; i != _panelList.Count(); i++)
            {
                if (_panelList[i].IsOpened)
                {
                    _panelList[i].OnBackButtonPressed();
                    consumed = true;
                }
            }
            return consumed;
        }
	}

    public struct SearchColorTags
    {
        public readonly string TitleColorTag;
        public readonly string CommentColorTag;
        public readonly string IconColorTag;

        public SearchColorTags(string titleColorTag, string commentColorTag, string iconColorTag)
        {
            TitleColorTag = titleColorTag;
            CommentColorTag = commentColorTag;
            IconColorTag = iconColorTag;
        }

        /// <summary>
        /// All three tags are null.
        /// </summary>
        public static SearchColorTags Empty
        {
            get
            {
                return new SearchColorTags(null, null, null);
            }
        }
    }
}

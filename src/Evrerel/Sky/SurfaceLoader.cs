/*
 * Provides one lazily created lookup for surface prefabs and surface modes. The private
 * constructor fills a table from short surface names to Resources paths. It also fills a table
 * from mode names to the surface names each mode uses. GetSurfacePrefab loads a prefab by name on
 * its first request and serves later calls from a cache.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel.Sky
{
    public class SurfaceLoader
    {
        #region singleton

        private static SurfaceLoader instance;

        private Dictionary<string, string> resourcePaths;
        /// <summary>
        /// Cache of load results, including null entries for names without a path or whose load
        /// gave no GameObject.
        /// </summary>
        private Dictionary<string, GameObject> prefabs;

        private SurfaceLoader()
        {
            resourcePaths = new Dictionary<string, string>();
            prefabs = new Dictionary<string, GameObject>();

            resourcePaths["Atlas"] = "Prefabs/Solar/Surface/AtlasSurface";
            resourcePaths["BumpCloud"] = "Prefabs/Solar/Surface/BumpCloudsSurface";
            resourcePaths["Bump"] = "Prefabs/Solar/Surface/BumpSurface";
            resourcePaths["Cometl"] = "Prefabs/Solar/Surface/CometlSurface";
            resourcePaths["CometPointTail"] = "Prefabs/Solar/Surface/CometPointTailSurface";
            resourcePaths["FakeLand"] = "Prefabs/Solar/Surface/FakeLandSurface";
            resourcePaths["Interior"] = "Prefabs/Solar/Surface/InteriorSurface";
            resourcePaths["Mission"] = "Prefabs/Solar/Surface/MissionSurface";
            resourcePaths["Moon"] = "Prefabs/Solar/Surface/MoonSurface";
            resourcePaths["Panorama"] = "Prefabs/Solar/Surface/PanoramaSurface";
            resourcePaths["Point"] = "Prefabs/Solar/Surface/PointSurface";
            resourcePaths["Ring"] = "Prefabs/Solar/Surface/RingSurface";
            resourcePaths["Shadow"] = "Prefabs/Solar/Surface/ShadowSurface";
            resourcePaths["Small"] = "Prefabs/Solar/Surface/SmallSurface";
            resourcePaths["Solid"] = "Prefabs/Solar/Surface/SolidSurface";
            resourcePaths["Sun"] = "Prefabs/Solar/Surface/SunSurface";
            resourcePaths["HD"] = "Prefabs/Solar/Surface/HDSurface";
            resourcePaths["Missions"] = "Prefabs/Solar/Surface/MissionsSurface";
            resourcePaths["Saturn"] = "Prefabs/Solar/Surface/SaturnSurface";
            resourcePaths["Uranus"] = "Prefabs/Solar/Surface/UranusSurface";

            surfaceModes = new Dictionary<string, List<string>>();
            
            surfaceModes["BaseMode"] = new List<string> { "Main" };
            surfaceModes["AtlasMode"] = new List<string> { "Main", "Atlas", "HD" };
            surfaceModes["InteriorMode"] = new List<string> { "Interior" };
            surfaceModes["MissionsMode"] = new List<string> { "Main", "Missions" };
        }

        /// <summary>
        /// Created on first access; the constructor fills both tables, so surfaceModes is set
        /// before any caller sees the instance.
        /// </summary>
        public static SurfaceLoader Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SurfaceLoader();
                }

                return instance;
            }
        }

        /// <summary>
        /// Callers receive the same dictionary and lists, so a change made by one caller is seen by
        /// all.
        /// </summary>
        public Dictionary<string, List<string>> surfaceModes { get; private set; }
        #endregion

        public GameObject GetSurfacePrefab(string name)
        {
            // Each name is resolved once; a name missing from resourcePaths is stored as null and
            // not retried. A null name makes the dictionary lookup throw.
            if(!prefabs.ContainsKey(name))
            {
                if (resourcePaths.ContainsKey(name))
                {
                    // The as cast turns a missing resource, or one that is not a GameObject, into
                    // null.
                    prefabs[name] = Resources.Load(resourcePaths[name]) as GameObject;
                }
                else
                {
                    prefabs[name] = null;
                }
            }

            // The log fires on every call for a name cached as null, not only the first.
            if(prefabs[name] == null)
            {
                Debug.Log("NULL is " + name);
            }

            return prefabs[name];
        }

    }

}

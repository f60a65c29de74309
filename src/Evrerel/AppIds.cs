using System.Collections.Generic;

namespace Evrerel {
    public class AppIds {

        public struct AppInfo {
            public string name;
            public string bundleId;
            public string androidId;
            public string iosId;
            public string wsaId;
            public string scheme;

            /// <summary>
            /// The parameter order differs from the field order: scheme comes third, before
            /// androidId, and wsaId is optional, defaulting to null.
            /// </summary>
            public AppInfo(string name, string bundleId, string scheme, string androidId, string iosId, string wsaId=null){
                this.name = name;
                this.bundleId = bundleId;
                this.scheme = scheme;
                this.androidId = androidId;
                this.iosId = iosId;
                this.wsaId = wsaId;
            }

            /// <summary>
            /// Returns androidId whatever iosId or wsaId hold, so every ID-based lookup in this
            /// class works on Android IDs.
            /// </summary>
            public string OSId {
                get {
                    return androidId;
                }
            }

            public string FormatedScheme {
                get {
                    if( string.IsNullOrEmpty(scheme))
                        return null;
                    return scheme + "://";
                }
            }

        }


        /// <summary>
        /// Order matters because each lookup stops at the first match. Several schemes are shared,
        /// for example "starwalk" by StarWalk and StarWalkHD, and "solarwalkfree" by SolarWalkFree
        /// and SolarWalkSaturn.
        /// </summary>
        static AppInfo[] appInfos = {

            new AppInfo("StarWalk",              "com.vitotechnology.StarWalk",        "starwalk",        "com.vitotechnology.StarWalk",       "APP_STORE_ID", "WINDOWS_STORE_ID"),
            new AppInfo("StarWalkHD",            "com.vitotechnology.StarWalkiPad",    "starwalk",         null,                               "APP_STORE_ID"),

            new AppInfo("StarWalk2",             "com.vitotechnology.StarWalk2",       "starwalk2",        "com.vitotechnology.StarWalk2",     "APP_STORE_ID", "WINDOWS_STORE_ID"),

            new AppInfo("StarWalk2Free",         "com.vitotechnology.StarWalk2Free",   "starwalk2free",    "com.vitotechnology.StarWalk2Free",  "APP_STORE_ID"),
            new AppInfo("StarWalk2FreeAds",      "com.vitotechnology.StarWalk2FreeAds","starwalk2free",    "com.vitotechnology.StarWalk2FreeAds",null),

            new AppInfo("StarWalkKids",          "com.vitotechnology.StarWalkKids",    "starwalkkids",     "com.vitotechnology.StarWalkKids",   "APP_STORE_ID"),
            new AppInfo("StarWalkKids2",          "com.vitotechnology.StarWalkKids2",    null,     "com.vitotechnology.StarWalkKids2",   null),


            new AppInfo("SolarWalk",             "com.vitotechnology.SolarWalk",       "solarwalk",       "com.vitotechnology.SolarWalk",       "APP_STORE_ID"),
            new AppInfo("SolarWalkFree",         "com.vitotechnology.SolarWalkFree",   "solarwalkfree",   "com.vitotechnology.SolarWalkFree",   null),
            new AppInfo("SolarWalkSaturn",       "com.vitotechnology.SolarWalkSaturn", "solarwalkfree",    null,                                "APP_STORE_ID"),
            new AppInfo("SolarWalkLite",         "com.vitotechnology.SolarWalkLite",   "solarwalklite",    "com.vitotechnology.SolarWalkLite",  "APP_STORE_ID"),

            new AppInfo("SolarWalk2",            "com.vitotechnology.SolarWalk2",       "solarwalk2",       "com.vitotechnology.SolarWalk2",      "APP_STORE_ID"),
            new AppInfo("SolarWalk2Free",        "com.vitotechnology.SolarWalk2Free",   "solarwalk2free",   "com.vitotechnology.SolarWalk2Free",  "APP_STORE_ID"),
            new AppInfo("SolarWalk2FreeAds",     "com.vitotechnology.SolarWalk2FreeAds","solarwalk2free",   "com.vitotechnology.SolarWalk2FreeAds", null),

            new AppInfo("SolarWalk2Edu",         "com.vitotechnology.SolarWalk2Edu",    "solarwalk2edu",    "com.vitotechnology.SolarWalk2Edu", "APP_STORE_ID"),

         


            new AppInfo("WhatTheQuote",          "com.vitotechnology.WhatTheQuote",      null,     "com.vitotechnology.WhatTheQuote",   "APP_STORE_ID"),

            new AppInfo("NextNumbers2",            "com.vitotechnology.NextNumbers2",    null,     "com.vitotechnology.NextNumbers2",   "APP_STORE_ID"),

            new AppInfo("SpaceMuseum",            "com.vitotechnology.SpaceMuseum",    "spacemuseum",     "com.vitotechnology.SpaceMuseum",   "APP_STORE_ID"),

            new AppInfo("GeoWalk",               "com.vitotechnology.GEOWalkHD",       null,              null,                                "APP_STORE_ID"),
            new AppInfo("DinoWalk",              "com.vitotechnology.DinoWalk",        null,              null,                                "APP_STORE_ID"),
            new AppInfo("SkyLive",               "com.vitotechnology.StarForecast",     "skylive",        null,                                "APP_STORE_ID"),

            new AppInfo("NextNumbers",           "com.vitotechnology.NextNumbers",      null,             null,                                "APP_STORE_ID"),
            new AppInfo("SelfieX",               "com.vitotechnology.8mpSelfie",        null,             null,                                "APP_STORE_ID"),

            new AppInfo("Zodiac",                "com.vitotechnology.Zodiac",           "zodiac",         null,                               "APP_STORE_ID"),


        };


        /// <summary>
        /// Returns null when no name matches, and also when the matched entry has no androidId, as
        /// with GeoWalk.
        /// </summary>
        public static string AppIdByName(string appName){
            foreach(var ai in appInfos){
                if(ai.name == appName)
                    return ai.OSId;
            }
            return null;
        }

        /// <summary>
        /// Matches on bundleId, which is not always equal to androidId; for example,
        /// "com.vitotechnology.StarWalkiPad" returns null because that entry's androidId is null.
        /// </summary>
        public static string AppIdByBundleId(string appBundleId){
            
            foreach(var ai in appInfos){
                if(ai.bundleId == appBundleId)
                    return ai.OSId;
            }
            return null;
        }

        public static string URLSchemeByAppId(string appId){
            foreach(var ai in appInfos){
                if(ai.OSId == appId)
                    return ai.FormatedScheme;
            }
            return null;
        }


        /// <summary>
        /// Returns null both for an unknown name and for an entry without a scheme, such as
        /// WhatTheQuote, so the two cases cannot be told apart.
        /// </summary>
        public static string URLSchemeByName(string appName){
            foreach(var ai in appInfos){
                if(ai.name == appName)
                    return ai.FormatedScheme;
            }
            return null;
        }





        /// <summary>
        /// Builds a new array on each access, skipping null or empty schemes. Shared schemes are
        /// not removed, so "starwalk" appears twice.
        /// </summary>
        public static string[] SupportedSchemes {
            get {
                List<string> lstSchemes = new List<string> ();

                foreach (var ai in appInfos)
                    if (!string.IsNullOrEmpty (ai.scheme))
                        lstSchemes.Add (ai.scheme);

                return lstSchemes.ToArray ();
            }
        }
    }
}

/*
 * Solar object of Mission type that derives a launch time, launch position and launch direction
 * from its id in the constructor and answers info-panel queries. A value lookup first tries a
 * localized override keyed by the query and the object's tag, which is its id. Without an
 * override, it computes latitude, longitude, period or elevation from the orbit that applies at
 * the requested JD. The icon and comment text come from resources and localization keyed by the
 * object's name.
 */
using Evrerel.MathLib;
using Evrerel.Astronomy;
using Evrerel.ResourceManagement;
using Evrerel.Unity;

using UnityEngine;

namespace Evrerel.Sky
{
    public class MissionSolarObject : SolarObject
    {
        public double LaunchJD;
        public Vector3D LaunchPos;
        public Vector3D LaunchAxis;

        public MissionSolarObject(int id, string name, BaseSolarObject obj):
            base(id,SkyObjectType.Mission,name,obj,false)
        {
            SolarOrbit o = baseObject.OrbitByJD(TimeManager.Instance.JD);
            if (o.bodyMath is StationaryBodyMath)
            {
                // A stationary body gets no trajectory object.
                TrajectoryObject = null;
            }
            // Minimum on-screen size of eight pixels, scaled for the display's pixel density.
            MinAllowablePixelSize = 8.0f*Utils.PixelScale(1);
            // A fixed JD plus the id's offset from 25544 wrapped by %, which in C# keeps the sign,
            // so the offset lies between -3649 and 3649 days; e.g. id 25545 launches one day after
            // id 25544.
            LaunchJD = 2451137.77778 + (id - 25544) % 3650;

            // Fixed launch site as a unit vector from longitude and latitude in degrees.
            Vector3D Target = MathEx.LonLatDegToDecart(63.305, 45.965);

            BaseSolarObject parent = obj.Parent(LaunchJD);
            QuaternionD r = parent.GetLocalRotation(LaunchJD);

            // Rotated into the parent's frame at launch time and scaled to its surface.
            LaunchPos = r * Target * parent.Radius;

            // Target has unit length and Target.y is its dot product with up, so this removes the
            // radial part of up and leaves the tangent direction toward +Y; the launch axis is its
            // opposite, rotated like the position.
            Vector3D tangentUp = Vector3D.up - Target * Target.y;
            LaunchAxis = r * (-tangentUp.normalized);
        }

        public override string GetFiguresKind()
        {
            return "mission";
        }

        public override string GetValueForKey(string key, double JD, SkyObject sun, INavigator navigator)
        {
            string locKey = key + "_TAG_VALUE_" + tag;
            string result = Localization.Localize(locKey, "info");
            // If localization returns anything other than the lookup key itself, that text is used
            // as it is.
            if (locKey!=result)
            {
                return result;
            }
            switch (key)
            {
                case ("LAT"):
                {
                    // Latitude and longitude exist only for stationary orbits; any other orbit, or
                    // none, yields null.
                    SolarOrbit orb = baseObject.OrbitByJD(JD);
                    if (orb != null && orb.orbitType == SolarOrbit.OrbitType.Stationary)
                    {
                        StationaryBodyMath stat = orb.bodyMath as StationaryBodyMath;
                        return FormatUtils.FormatLonLat(stat.latitude, "N", "S", 3);
                    }
                    else
                    {
                        return null; 
                    }
                }
                case ("LON"):
                {
                    SolarOrbit orb = baseObject.OrbitByJD(JD);
                    if (orb != null && orb.orbitType == SolarOrbit.OrbitType.Stationary)
                    {
                        StationaryBodyMath stat = orb.bodyMath as StationaryBodyMath;
                        return FormatUtils.FormatLonLat(stat.longitude, "E", "W", 3);
                    }
                    else
                    {
                        return null;
                    }
                }
                case ("PERIOD"):
                {
                    // Period is divided by 365.25 before formatting, so it is passed on in years
                    // when Period returns days.
                    return FormatUtils.FormatPeriod(baseObject.Period(JD)/365.25);
                }
                case ("ELEV"):
                {
                    // Distance from the parent's centre minus the parent's radius gives altitude.
                    // Dividing by EarthRadiusKMInverse converts the position units to km.
                    return FormatUtils.FormatKM((baseObject.GetEclipticPosition(JD).magnitude-this.baseObject.Parent(JD).Radius)/AstroConstants.EarthRadiusKMInverse);
                }
                default:
                {
                    return null;
                }
            }
        }

        public override Texture Icon
        {
            get
            {
                // Loads the @2x icon variant on displays with a pixel scale of 2 or more.
                string scaleSuffix = (Utils.PixelScale(1) >= 2 ? "@2x" : string.Empty);
                return Resources.Load<Texture>("Textures/Interface/Search/Missions/" + name+scaleSuffix);
            }
        }
        public override string Comment
        {
            get
            {
                return Localization.Localize("MISSION_TYPE_TAG_VALUE_" + name, "info");
            }
        }

        /// <summary>
        /// The tag is the numeric id, which feeds the localization keys in GetValueForKey.
        /// </summary>
        public override string tag { get { return id.ToString(); } }
    }
}

/*
 * Plain row classes for deep-space object details: auto properties that SQLite maps to columns,
 * plus properties marked [SQLite.Ignore] that are computed from them. The galaxy row stores its
 * type as a string and resolves it through a static lookup filled once in the static constructor.
 * The nebula row rebuilds an axis vector, a rotation about that axis and a world position from its
 * stored floats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.Sky
{
    public sealed class DSOGalaxyInfo
    {
        // Galaxy type
        public enum GalaxyType
        {
            S0, Sa, Sb, Sc, SBa, SBb, SBc, E0, E1, E2, E3, E4, E5, E6, E7, Irr
        }

        /// <summary>
        /// Keys are case-sensitive and spelled exactly like the enum names. The static constructor
        /// fills it before any member of the class is used.
        /// </summary>
        public static Dictionary<string, GalaxyType> typeDictionary;

        static DSOGalaxyInfo()
        {
            var dict = new Dictionary<string, GalaxyType>();
            dict.Add("S0", GalaxyType.S0);
            dict.Add("Sa", GalaxyType.Sa);
            dict.Add("Sb", GalaxyType.Sb);
            dict.Add("Sc", GalaxyType.Sc);
            dict.Add("SBa", GalaxyType.SBa);
            dict.Add("SBb", GalaxyType.SBb);
            dict.Add("SBc", GalaxyType.SBc);
            dict.Add("E0", GalaxyType.E0);
            dict.Add("E1", GalaxyType.E1);
            dict.Add("E2", GalaxyType.E2);
            dict.Add("E3", GalaxyType.E3);
            dict.Add("E4", GalaxyType.E4);
            dict.Add("E5", GalaxyType.E5);
            dict.Add("E6", GalaxyType.E6);
            dict.Add("E7", GalaxyType.E7);
            dict.Add("Irr", GalaxyType.Irr);
            typeDictionary = dict;
        }

        public int id { get; set; }

        public string type { get; set; }

        [SQLite.Ignore]
        public GalaxyType Type
        {
            // A string outside the sixteen keys throws KeyNotFoundException and a null string
            // throws ArgumentNullException, so rows must hold exact codes such as "SBb".
            get { return typeDictionary[type]; }
        }
    }

    public sealed class DSOGlobularInfo
    {
        public int id { get; set; }

        public float concentration { get; set; }

        public int concentrationIndex { get; set; }
    }

    public class DSONebulaInfo
    {
        public int id { get; set; }

        public float fade { get; set; }

        public float scale { get; set; }

        public float angle { get; set; }

        public float axisX { get; set; }

        public float axisY { get; set; }

        public float axisZ { get; set; }

        [SQLite.Ignore]
        public Quaternion BaseRotation
        {
            // Quaternion.AngleAxis takes the angle in degrees. The axis is rebuilt from the three
            // stored floats on every read.
            get { return Quaternion.AngleAxis(angle, BaseAxis); }
        }

        [SQLite.Ignore]
        public Vector3 BaseAxis
        {
            get
            {
                // The axis is stored as three separate float columns, and this property is the
                // only bridge between those columns and a Vector3.
                return new Vector3(axisX, axisY, axisZ);
            }
            set
            {
                axisX = value.x;
                axisY = value.y;
                axisZ = value.z;
            }
        }

        public float ra { get; set; }

        public float dec { get; set; }

        [SQLite.Ignore]
        public Vector3 position
        {
            get
            {
                // Converts right ascension and declination through SkyUtils.RaDecToWorld on every
                // read; the result is not cached.
                return SkyUtils.RaDecToWorld(ra, dec);
            }
        }
    }
}

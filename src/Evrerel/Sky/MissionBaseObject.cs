/*
 * SQLite row types for mission objects. A shared base holds id, parent, name and a model tag. The
 * subclasses add either orbital elements, a latitude and longitude, or a latitude, longitude and
 * orbit value, and each one also inherits the base's properties.
 */
using Evrerel.MathLib;

using SQLite;

namespace Evrerel.Sky {

    // SQLite storage object for any mission class celestial objects
    public class MissionObject {
        /// <summary>
        /// Both id and parent are marked as primary key.
        /// </summary>
        [PrimaryKey]
        public int id {
            get;
            set;
        }

        [PrimaryKey]
        public int parent {
            get;
            set;
        }

        public string name {
            get;
            set;
        }

        public string modelTag {
            get;
            set;
        }

    }

    public class OrbitMissionObject : MissionObject {
        /// <summary>
        /// Orbit elements with epoch, period, size, shape and orientation angles, plus the mean
        /// anomaly at epoch.
        /// </summary>
        public double epoch {
            get;
            set;
        }
        public double period {
            get;
            set;
        }
        public double semiMajorAxis {
            get;
            set;
        }
        public double eccentricity {
            get;
            set;
        }
        public double inclination {
            get;
            set;
        }
        public double ascendingNode {
            get;
            set;
        }
        public double argOfPericenter {
            get;
            set;
        }
        public double meanAnomaly {
            get;
            set;
        }
    }

    public class LandingMissionObject : MissionObject {
        public double latitude {
            get;
            set;
        }

        public double longitude {
            get;
            set;
        }
    }

    /// <summary>
    /// Same coordinates as LandingMissionObject, plus an orbit value.
    /// </summary>
    public class PassingMissionObject : MissionObject {
        public double latitude {
            get;
            set;
        }

        public double longitude {
            get;
            set;
        }

        public double orbit {
            get;
            set;
        }
    }

}

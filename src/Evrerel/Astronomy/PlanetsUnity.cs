/*
 * Builds the Sun, the Moon, the planets, their moons and a separate Pluto–Charon pair as static
 * IBodyMath fields, one static class per group. Each body is a BodyMath that pairs an orbit model
 * with a rotation model and then takes frame or parent arguments. The moon classes pass
 * PrimaryPlanets fields as their last argument, so reading any moon field first runs the
 * PrimaryPlanets static constructor. The C# runtime runs each static constructor once, before the
 * first access to a static field of its class, so every body here is created once and shared by
 * all readers.
 */
using UnityEngine;
using Evrerel.MathLib;
using Evrerel.Astronomy.Planets.Celestia;
using Evrerel.Astronomy.Planets.Celestia.Rotation.JupiterMoonsRotation;
using Evrerel.Astronomy.Planets.Celestia.JupiterMoonsOrbit;
using Evrerel.Astronomy.Planets.Celestia.Rotation.MarsMoonsRotation;
using Evrerel.Astronomy.Planets.Celestia.Rotation.SaturnMoonsRotation;
using Evrerel.Astronomy.Planets.Celestia.Rotation.UranusMoonsRotation;
using Evrerel.Astronomy.Planets.Celestia.Rotation;
using Evrerel.Astronomy.Planets.Celestia.SaturnMoonsOrbit;

namespace Evrerel.Astronomy
{
    /// <summary>
    /// Planets after the Sun receive sun as their last constructor argument, which is the same slot
    /// the moon classes fill with their planet.
    /// </summary>
    public static class PrimaryPlanets
    {
        /// <summary>
        /// Built first and passed to every later body in this class except moon; its own last two
        /// arguments are both EclipticFrame rather than a body.
        /// </summary>
        public static IBodyMath sun;
        public static IBodyMath earth;
        /// <summary>
        /// Built from LunarOrbit with EquatorFrame in both trailing slots, so no constructor
        /// argument links it to sun or earth.
        /// </summary>
        public static IBodyMath moon;
        public static IBodyMath mercury;
        public static IBodyMath venus;
        /// <summary>
        /// Passes EquatorFrame and an IAUPrecessingRotationModel, while the other planets pass
        /// EclipticFrame; MarsMoons reads this field as the last argument for Phobos and Deimos.
        /// </summary>
        public static IBodyMath mars;
        /// <summary>
        /// Passed as the last argument to all four JupiterMoons bodies.
        /// </summary>
        public static IBodyMath jupiter;
        /// <summary>
        /// Passed as the last argument to every SaturnMoons body.
        /// </summary>
        public static IBodyMath saturn;
        /// <summary>
        /// Passed as the last argument to the five UranusMoons bodies.
        /// </summary>
        public static IBodyMath uranus;
        /// <summary>
        /// Passed as the last argument to the four NeptuneMoons bodies.
        /// </summary>
        public static IBodyMath neptune;
        /// <summary>
        /// Distinct from PlutoSystem.pluto: this one uses PlutoOrbit with sun as its last argument,
        /// while PlutoSystem builds its own Pluto from literal elements.
        /// </summary>
        public static IBodyMath pluto;
        
        /// <summary>
        /// sun must be assigned first because the later constructors read the field, and a static
        /// field is null until it is assigned, so moving a planet above it would pass null. The
        /// remaining assignments depend only on sun, so their order among themselves does not
        /// matter.
        /// </summary>
        static PrimaryPlanets()
        {
            // sun
            sun = new BodyMath(
                new SunOrbit(),
                new SimpleRotationModel(0.0,  90,  25.05f, true),
                BodyMath.EclipticFrame,
                BodyMath.EclipticFrame
            );
            // earth
            earth = new BodyMath(
                VSOP87Orbits.CreateVSOP87Orbit("vsop87-earth"),
                new EarthRotationModel(),
                BodyMath.EclipticFrame,
                sun
            );
            // Luna
            moon = new BodyMath(
                new LunarOrbit(), 
                new Evrerel.Astronomy.Planets.Celestia.Rotation.IAULunarRotationModel(), 
                BodyMath.EquatorFrame, 
                BodyMath.EquatorFrame
            );
            // saturn
            saturn = new BodyMath(
                VSOP87Orbits.CreateVSOP87Orbit("vsop87-saturn"),
                new UniformRotationModel(
                    0.44400925916666667,
                    358.93f,
                    AstroConstants.J2000,
                    28.052f,
                    169.528f
                ),
                BodyMath.EclipticFrame,
                sun
            );
            // uranus
            uranus = new BodyMath(
                VSOP87Orbits.CreateVSOP87Orbit("vsop87-uranus"),
                new UniformRotationModel(
                    0.7183333333333333,
                    331.13f,
                    AstroConstants.J2000,
                    97.722f,
                    167.647f
                ),
                BodyMath.EclipticFrame,
                sun
            );
            // mars
            mars = new BodyMath(
                VSOP87Orbits.CreateVSOP87Orbit("vsop87-mars"),
                new IAUPrecessingRotationModel(
                        317.68143,
                        -0.1061,
                        52.8865,
                        -0.0609,
                        176.63,
                        350.89198226
                ),
                BodyMath.EquatorFrame,
                sun
            );
            // mercury
            mercury = new BodyMath(
                VSOP87Orbits.CreateVSOP87Orbit("vsop87-mercury"),
                new SimpleRotationModel( 
                    281.01f, 
                    61.45f, 
                    58.646f
                ),
                BodyMath.EclipticFrame,
                sun
            );
            // venus
            venus = new BodyMath(
                VSOP87Orbits.CreateVSOP87Orbit("vsop87-venus"),
                new SimpleRotationModel( 
                    272.76f, 
                    67.16f, 
                    -243.0185f 
                ),
                BodyMath.EclipticFrame,
                sun
            );
            // jupiter
            jupiter = new BodyMath(
                VSOP87Orbits.CreateVSOP87Orbit("vsop87-jupiter"),
                new UniformRotationModel( 
                    0.41366470833333335,
                    334d,
                    AstroConstants.J2000,
                    2.22f,
                    337.8f
                ),
                BodyMath.EclipticFrame,
                sun
            );
            // neptune
            neptune = new BodyMath(
                VSOP87Orbits.CreateVSOP87Orbit("vsop87-neptune"),
                new UniformRotationModel(
                    0.67125,
                    228.66f,
                    AstroConstants.J2000,
                    28.03f,
                    49.24f
                ),
                BodyMath.EclipticFrame,
                sun
            );
          
            // Uses the dedicated PlutoOrbit class, while the other planets take their orbits from
            // CreateVSOP87Orbit keyed by a per-planet name.
            pluto = new BodyMath(
                new PlutoOrbit(),
                new SimpleRotationModel(
                    300.0,
                    42.95f,
                    6.387206077575684
                ),
                BodyMath.EclipticFrame,
                sun
            );
        }
    }

    /// <summary>
    /// Reading phobos or deimos first runs this class's constructor, and that in turn runs
    /// PrimaryPlanets' constructor through the PrimaryPlanets.mars reference.
    /// </summary>
    public static class MarsMoons {
        public static IBodyMath phobos;
        public static IBodyMath deimos;

        /// <summary>
        /// Both orbits use the same epoch value, so their meanAnomaly arguments refer to the same
        /// instant; a moon added with a different epoch needs its own value.
        /// </summary>
        static MarsMoons() {
            // Named arguments name each of the many doubles of EllipticalOrbit; the angles are in
            // degrees, and inDegrees: false has them converted to radians.
            phobos = new BodyMath(
                new EllipticalOrbit(
                    orbit: 9235.604280000001,
                    eccentricity: 0.0151,
                    inclination: 1.082,
                    ascendingNode: 16.946,
                    argOfPericenter: 157.116,
                    meanAnomaly: 271.138,
                    period: 0.31891023,
                    epoch: 2455198.0f,
                    inDegrees: false),
                new IAUPhobosRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.mars
            );
     
           // Its period of 1.2624407 against Phobos's 0.31891023 gives a ratio of about 3.96, so
           // Deimos completes roughly one orbit for every four of Phobos.
           deimos = new BodyMath(
                new EllipticalOrbit(
                    orbit: 23455.457144,
                    eccentricity: 0.00033,
                    inclination: 1.791,
                    ascendingNode: 318.37,
                    argOfPericenter: 358.233,
                    meanAnomaly: 158.554,
                    period: 1.2624407,
                    epoch: 2455198.0f,
                    inDegrees: false),
                new IAUDeimosRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.mars
            );
    
        }
    }

    /// <summary>
    /// The four Galilean bodies take orbits and rotations from dedicated per-moon classes rather
    /// than from element lists, and all pass EquatorFrame with jupiter as the last argument.
    /// </summary>
    public static class JupiterMoons {
        public static IBodyMath callisto;
        public static IBodyMath ganymede;
        public static IBodyMath europa;
        public static IBodyMath io;

        static JupiterMoons() {
            callisto = new BodyMath(
                new CallistoOrbit(),
                new IAUCallistoRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.jupiter
            );
            ganymede = new BodyMath(
                new GanymedeOrbit(),
                new IAUGanymedeRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.jupiter
            );
            europa = new BodyMath(
                new EuropaOrbit(), 
                new IAUEuropaRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.jupiter
            );
            io = new BodyMath(
                new IoOrbit(),
                new IAUIoRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.jupiter
            );
        }
    }

    /// <summary>
    /// Seven of the eight moons pair a per-moon orbit class with an IAU rotation model. Hyperion
    /// instead uses a PrecessingRotationModel built from literal values.
    /// </summary>
    public static class SaturnMoons {
        public static IBodyMath hyperion;
        public static IBodyMath iapetus;
        public static IBodyMath titan;
        public static IBodyMath rhea;
        public static IBodyMath dione;
        public static IBodyMath tethys;
        public static IBodyMath enceladus;
        public static IBodyMath mimas;

        static SaturnMoons() {
            // Built through the three-argument BodyMath overload: no frame argument sits between
            // the rotation model and saturn, unlike its siblings.
            hyperion = new BodyMath(
                new HyperionOrbit(),
                new PrecessingRotationModel(
                    5.0,
                    0.0,
                    AstroConstants.J2000,
                    61.0,
                    145.0,
                    7.0127999999999995
                ),
                PrimaryPlanets.saturn
            );
            iapetus = new BodyMath(
                new IapetusOrbit(),
                new IAUIapetusRotationModel(),                
                BodyMath.EquatorFrame,
                PrimaryPlanets.saturn
            );
            titan = new BodyMath(
                new TitanOrbit(), 
                new IAUTitanRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.saturn
            );
            rhea = new BodyMath(
                new RheaOrbit(), 
                new IAURheaRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.saturn
            );
            dione = new BodyMath(
                new DioneOrbit(), 
                new IAUDioneRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.saturn
            );
            tethys = new BodyMath(
                new TethysOrbit(),
                new IAUTethysRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.saturn
            );
            enceladus = new BodyMath(
                new EnceladusOrbit(),
                new IAUEnceladusRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.saturn
            );
            mimas = new BodyMath(
                new MimasOrbit(),
                new IAUMimasRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.saturn
            );
        }
    }

    /// <summary>
    /// All five orbits come from the single factory CreateUranianSatelliteOrbit and are selected by
    /// index; the rotations use per-moon IAU models.
    /// </summary>
    public static class UranusMoons {
        public static IBodyMath oberon;
        public static IBodyMath titania;
        public static IBodyMath umbriel;
        public static IBodyMath ariel;
        public static IBodyMath miranda;

        static UranusMoons() {
            // Indices run from 0 for miranda up to 4 for oberon. Reordering these assignments is
            // harmless, but changing an index gives a moon another moon's orbit.
            oberon = new BodyMath(
                UranMoonsOrbit.CreateUranianSatelliteOrbit(4), 
                new IAUOberonRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.uranus
            );
            titania = new BodyMath(
                UranMoonsOrbit.CreateUranianSatelliteOrbit(3), 
                new IAUTitaniaRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.uranus
            );
            umbriel = new BodyMath(
                UranMoonsOrbit.CreateUranianSatelliteOrbit(2), 
                new IAUUmbrielRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.uranus
            );
            ariel = new BodyMath(
                UranMoonsOrbit.CreateUranianSatelliteOrbit(1), 
                new IAUArielRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.uranus
            );
            miranda= new BodyMath(
                UranMoonsOrbit.CreateUranianSatelliteOrbit(0), 
                new IAUMirandaRotationModel(),
                BodyMath.EquatorFrame,
                PrimaryPlanets.uranus
            );
        }
    }

    /// <summary>
    /// Each moon is built from literal EllipticalOrbit elements plus a UniformRotationModel, with
    /// EquatorFrame and neptune as the trailing arguments.
    /// </summary>
    public static class NeptuneMoons {
        public static IBodyMath triton;
        public static IBodyMath larissa;
        public static IBodyMath proteus;
        public static IBodyMath nereid;

        static NeptuneMoons() {
            // The rotation's first argument repeats the orbit period 5.8768541, and its third
            // argument repeats the orbit epoch 2447763.50, so both values must be edited together
            // to stay matched.
            triton = new BodyMath(
                new EllipticalOrbit(
                    orbit: 354757.17961,
                    eccentricity: 0.00002285,
                    inclination: 156.82624,
                    ascendingNode: 147.899288,
                    argOfPericenter: 293.09240,
                    meanAnomaly: 315.726316,
                    period: 5.8768541,
                    epoch: 2447763.50f,
                    inDegrees: false),
                new UniformRotationModel(
                    5.8768541,
                    77.41f,
                    2447763.50,
                    110.44f,
                    206.17f),
                BodyMath.EquatorFrame,
                PrimaryPlanets.neptune
            );
            // The rotation's first argument again equals the orbit period 0.554654. Its third
            // argument, 2450085.50, is a separate value from the orbit epoch 2451545.0.
            larissa =  new BodyMath(
            new EllipticalOrbit(
                    orbit: 73445.0328,
                    eccentricity: 0.0014,
                    inclination: 0.744,
                    ascendingNode: 324.857,
                    argOfPericenter: 215.004,
                    meanAnomaly: 157.543,
                    period: 0.554654,
                    epoch: 2451545.0f,
                    inDegrees: false),
                new UniformRotationModel(
                    0.554654,
                    179.41f,
                    2450085.50,
                    46.59f,
                    29.36f),
                BodyMath.EquatorFrame,
                PrimaryPlanets.neptune
            );
            // The orbit epoch and the rotation's third argument are both 2450085.50, and the
            // rotation's first argument equals the period 1.122315.
            proteus = new BodyMath(
            new EllipticalOrbit(
                    orbit: 117529.38241175,
                    eccentricity: 0.0005,
                    inclination: 1.09,
                    ascendingNode: 330.943,
                    argOfPericenter: 267.246,
                    meanAnomaly: 213.916,
                    period: 1.122315,
                    epoch: 2450085.50f,
                    inDegrees: false),
                new UniformRotationModel(
                    1.122315,
                    93.38f,
                    2450085.50,
                    47.09f,
                    29.27f),
                BodyMath.EquatorFrame,
                PrimaryPlanets.neptune
            );
            // The rotation's first argument, 0.48, is independent of the orbit period 360.13619,
            // and its angle arguments are zero. The eccentricity of 0.7512 is the highest given in
            // this file.
            nereid = new BodyMath(
                new EllipticalOrbit(
                    orbit: 1371733.392,
                    eccentricity: 0.7512,
                    inclination: 28.385,
                    ascendingNode: 190.678,
                    argOfPericenter: 17.69,
                    meanAnomaly: 36.056,
                    period: 360.13619,
                    epoch: 2447763.50f,
                    inDegrees: false),
                new UniformRotationModel(
                    0.48,
                    0,
                    2447763.50,
                    0,
                    0f),
                BodyMath.EquatorFrame,
                PrimaryPlanets.neptune
            );
        }
    }

    /// <summary>
    /// A second Pluto model paired with Charon, kept apart from PrimaryPlanets.pluto. Neither body
    /// receives a planet; both pass EclipticFrame and then EquatorFrame in the last two slots.
    /// </summary>
    public static class PlutoSystem {
        public static IBodyMath pluto;
        public static IBodyMath charon;

        static PlutoSystem() {
            // The rotation's first argument, 6.387206, equals the orbit period, and its third
            // argument equals the epoch 2452600.5.
            pluto = new BodyMath(
                new EllipticalOrbit(
                    orbit: 2035.9818396,
                    eccentricity: 0.003484,
                    inclination: 96.168,
                    ascendingNode: 223.0539,
                    argOfPericenter: 337.92,
                    meanAnomaly: -483.0139,
                    period: 6.387206,
                    epoch: 2452600.5f,
                    inDegrees: false),
                new UniformRotationModel(
                    6.387206 ,
                    320.75,
                    2452600.5,
                    115.6f,
                    228.34f
                ),
                BodyMath.EclipticFrame,
                BodyMath.EquatorFrame
            );
            // Shares eccentricity, inclination, node, period and epoch with pluto above. Its
            // argOfPericenter is 180 degrees less (157.92 against 337.92), and its meanAnomaly
            // differs by exactly 360 (-123.0139 against -483.0139). At any date the two bodies
            // therefore point in opposite directions within the same plane, so these elements
            // should be edited in pairs.
            charon = new BodyMath(
                new EllipticalOrbit(
                    orbit: 17466.3345384,
                    eccentricity: 0.003484,
                    inclination: 96.168,
                    ascendingNode: 223.0539,
                    argOfPericenter: 157.92,
                    meanAnomaly: -123.0139,
                    period: 6.387206,
                    epoch: 2452600.5f,
                    inDegrees: false),
                new UniformRotationModel(
                    6.387206 ,
                    140.39999389648438,
                    2452600.5,
                    115.90000152587891,
                    227.30000305175781
                ),
                BodyMath.EclipticFrame,
                BodyMath.EquatorFrame
            );
        }
    }
}

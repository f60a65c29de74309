/*
 * Tests launch and landing paths between a point on the Earth's surface and an orbiting station
 * built by Wiring. Each path must start and end on the pad or the station and move without jumps,
 * as measured by Wiring.MaxStep. Once a launch ends, it follows the station exactly.
 */
using Evrerel.Astronomy;
using Evrerel.MathLib;
using Xunit;

public class LaunchAndLandingTests {

  const double JD = Wiring.JD;
  /// <summary>
  /// Pad passes y as latitude and x as longitude, with z as the radius in Earth radii.
  /// </summary>
  static readonly Vector3D Baikonur = new Vector3D(63.305, 45.965, 1);

  static StationaryBodyMath Pad() {
    // Wiring the point to the Earth makes its positions comparable with the paths, which are
    // relative to the Earth.
    return (StationaryBodyMath)Wiring.Wire(new StationaryBodyMath(Wiring.Earth, Baikonur.y, Baikonur.x, 1), Wiring.Earth);
  }

  [Fact]
  public void LaunchRisesFromThePadIntoTheTargetTrack() {
    var earth = Wiring.Earth;
    var station = Wiring.Station();
    var pad = Pad();
    foreach (var launch in new[] {
        new LaunchBodyMath(earth, station, JD, JD + 0.3, Baikonur, 51.6),
        new LaunchBodyMath(earth, pad, station, JD, JD + 0.3) }) {
      Assert.InRange((launch.GetPosition(JD) - pad.GetPosition(JD)).magnitude, 0, 1e-9);
      Assert.InRange(launch.GetPosition(JD + 0.15).magnitude, 1.02, 1.2);
      // Just before the end time, the path is within 1e-3 Earth radii of the station.
      Assert.InRange((launch.GetPosition(JD + 0.3 - 1e-6) - Wiring.Relative(station, earth, JD + 0.3)).magnitude, 0, 1e-3);
      // After the end time, the launch returns the station's Earth-relative position exactly.
      Assert.Equal(Wiring.Relative(station, earth, JD + 0.4), launch.GetPosition(JD + 0.4));
      // About 10 km a second at most: no jumps.
      Assert.InRange(Wiring.MaxStep(launch, JD, JD + 0.35, 0.0005), 0, 0.1);
    }
    // Without a target the launch rises to RH times the pad's radius.
    var free = new LaunchBodyMath(earth, Baikonur, new Vector3D(1, 0, 0), Vector3D.up, JD, JD + 0.05);
    Assert.InRange((free.GetPosition(JD) - pad.GetPosition(JD)).magnitude, 0, 1e-9);
    Assert.Equal(LaunchBodyMath.RH, free.GetPosition(JD + 0.05).magnitude, 9);
  }

  [Fact]
  public void LandingComesDownFromOrbitOntoTheTurningSurfacePoint() {
    var earth = Wiring.Earth;
    var station = Wiring.Station();
    var pad = Pad();
    var landing = new LandingBodyMath(earth, station, Baikonur, JD + 1, JD + 1.2);
    Assert.InRange((landing.GetPosition(JD + 1) - Wiring.Relative(station, earth, JD + 1)).magnitude, 0, 1e-9);
    Assert.InRange((landing.GetPosition(JD + 1.2) - pad.GetPosition(JD + 1.2)).magnitude, 0, 1e-9);
    Assert.InRange(Wiring.MaxStep(landing, JD + 1, JD + 1.2, 0.0005), 0, 0.1);

    var onto = new LandingBodyMath(earth, station, pad, JD + 1, JD + 1.2);
    Assert.InRange((onto.GetPosition(JD + 1.2) - pad.GetPosition(JD + 1.2)).magnitude, 0, 1e-9);

    var fromDirection = new LandingBodyMath(earth, Baikonur, new Vector3D(1, 0, 0), JD + 1, JD + 1.05);
    // A landing that starts from a direction begins at 1.03 Earth radii and ends on the pad.
    Assert.Equal(1.03, fromDirection.GetPosition(JD + 1).magnitude, 9);
    Assert.InRange((fromDirection.GetPosition(JD + 1.05) - pad.GetPosition(JD + 1.05)).magnitude, 0, 1e-9);
  }
}

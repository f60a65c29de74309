/*
 * Tests reading constellations, their star figures, a satellite and star info values from
 * ObjectsDB. The tests also check the star titles, search terms and sort order. A star figure is a
 * graph of vertices (stars) and arcs (pairs of stars joined by a line). Altitude and azimuth are
 * checked against hour-angle formulas worked from published coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evrerel.Astronomy;
using Evrerel.MathLib;
using Evrerel.Sky;
using UnityEngine;
using Xunit;

public class SkyCatalogueTests {

  /// <summary>
  /// Zodiac and Positions are parallel arrays: Positions[i] is the index in ConstellationObjects of
  /// the sign whose name is Zodiac[i].
  /// </summary>
  static readonly string[] Zodiac = { "Ari", "Tau", "Gem", "Cnc", "Leo", "Vir", "Lib", "Sco", "Sgr", "Cap", "Aqr", "Psc" };
  static readonly int[] Positions = { 73, 7, 82, 81, 86, 80, 79, 76, 87, 18, 17, 19 };

  /// <summary>
  /// The smallest INavigator needed: a latitude and longitude in degrees for the altitude and
  /// azimuth values.
  /// </summary>
  class Place : INavigator {
    public double Latitude { get; set; }
    public double Longitude { get; set; }
  }

  static Star Find(Constellation constellation, int hr) {
    // Single throws unless exactly one star in the figure has that HR number.
    return ObjectsDB.GetStarsPairs(constellation).vertices.Single(s => s.HR == hr);
  }

  [Fact]
  public void CatalogueHoldsTheConstellationsInOrderWithTheSignsFigures() {
    var constellations = ObjectsDB.ConstellationObjects().ToList();
    Assert.Equal(88, constellations.Count);
    Assert.Equal(88, constellations.Select(c => c.name).Distinct().Count());
    for (int i = 0; i < 12; i++) {
      var sign = constellations[Positions[i]];
      Assert.Equal(Zodiac[i], sign.name);
      Assert.Equal(sign.name, sign.model);
      Assert.Equal(1, sign.direction.magnitude, 9);
      Assert.Equal(sign.direction, sign.imageDirection);
      Assert.InRange(sign.RadiusInScene, 0.5, 5);
      // targetFov is three radii. Brightness is full at twice targetFov and zero at four times it.
      Assert.Equal(3 * sign.radius, sign.targetFov, 5);
      Assert.Equal(1, sign.ScaleBrightness((float)(2 * sign.targetFov)));
      Assert.Equal(0, sign.ScaleBrightness((float)(4 * sign.targetFov)));

      var graph = ObjectsDB.GetStarsPairs(sign);
      Assert.InRange(graph.vertices.Count, 4, 14);
      Assert.All(graph.vertices, s => Assert.Equal(sign.name, s.constellation));
      // One connected figure, every star on a line.
      var reached = new HashSet<Star> { graph.vertices[0] };
      // Repeating the pass once per vertex lets the reached set spread along a chain whatever
      // order the arcs come in. A star that no arc joins is never added, so the count check fails.
      for (int pass = 0; pass < graph.vertices.Count; pass++) {
        foreach (var arc in graph.arcs) {
          if (reached.Contains(arc.Key) || reached.Contains(arc.Value)) {
            reached.Add(arc.Key);
            reached.Add(arc.Value);
          }
        }
      }
      Assert.Equal(graph.vertices.Count, reached.Count);
      // The figure surrounds its centre.
      Assert.All(graph.vertices, s => Assert.InRange(Vector3D.Angle(s.direction, sign.direction) * MathEx.Rad2Deg, 0, sign.radius * 1.3));
    }
    Assert.Equal("Aries", constellations[73].Title);
    // The constellation at index 0 has no figure, so an empty vertex list is returned rather than
    // null.
    Assert.Empty(ObjectsDB.GetStarsPairs(constellations[0]).vertices);

    var station = ObjectsDB.GetSatellite(25544);
    Assert.Equal("ISS", station.modelTag);
    Assert.Equal(QuaternionD.identity, station.baseRotation);
    // An unknown NORAD number gives null.
    Assert.Null(ObjectsDB.GetSatellite(1));
  }

  [Fact]
  public void StarValuesForTheInfoPanel() {
    // Index 7 is Tau in Positions.
    var taurus = ObjectsDB.ConstellationObjects().ElementAt(7);
    var aldebaran = Find(taurus, 1457);
    var jd = AstroDate.UTCtoTDB(new DateTime(2024, 1, 15, 22, 0, 0, DateTimeKind.Utc));
    var greenwich = new Place { Latitude = 51.4769, Longitude = -0.0005 };
    Assert.Equal("4h 35m 55s", aldebaran.GetValueForKey("RA", jd, null, greenwich));
    Assert.Equal("+16° 30′ 34″", aldebaran.GetValueForKey("DEC", jd, null, greenwich));
    Assert.Equal("0.85", aldebaran.GetValueForKey("VISUAL_MAGNITUDE", jd, null, greenwich));
    Assert.Equal("-0.7", aldebaran.GetValueForKey("ABSOLUTE_MAGNITUDE", jd, null, greenwich));
    Assert.Equal("Taurus", aldebaran.GetValueForKey("CONSTELLATION", jd, null, greenwich));
    Assert.Equal("66.5 ly", aldebaran.GetValueForKey("DISTANCE_FROM_SUN", jd, null, greenwich));
    Assert.Equal("HIP 21421, HR 1457, HD 29139", aldebaran.GetValueForKey("OTHER_CATALOG", jd, null, greenwich));
    Assert.Equal("K5III", aldebaran.GetValueForKey("SPECTRAL_CLASS", jd, null, greenwich));
    // A key the star does not handle gives null.
    Assert.Null(aldebaran.GetValueForKey("MASS", jd, null, greenwich));
    var unknown = new Star { magnitude = 5, constellation = "Tau" };
    // Without distance data both values show "-".
    Assert.Equal("-", unknown.GetValueForKey("ABSOLUTE_MAGNITUDE", jd, null, greenwich));
    Assert.Equal("-", unknown.GetValueForKey("DISTANCE_FROM_SUN", jd, null, greenwich));

    // The altitude and azimuth from the hour angle of the published coordinates.
    double ra = (4 + 35 / 60.0 + 55.24 / 3600) * 15, dec = 16 + 30 / 60.0 + 33.5 / 3600;
    var ut = (double)AstroDate.TDBtoUTC(jd) - AstroConstants.J2000;
    // GMST in degrees, from UT days since J2000 by the standard linear formula, plus east
    // longitude minus RA, gives the local hour angle.
    var hourAngle = (280.46061837 + 360.98564736629 * ut + greenwich.Longitude - ra) * MathEx.Deg2Rad;
    double phi = greenwich.Latitude * MathEx.Deg2Rad, delta = dec * MathEx.Deg2Rad;
    var alt = Math.Asin(Math.Sin(phi) * Math.Sin(delta) + Math.Cos(phi) * Math.Cos(delta) * Math.Cos(hourAngle)) * MathEx.Rad2Deg;
    // The azimuth is measured from north through east.
    var az = Math.Atan2(-Math.Cos(delta) * Math.Sin(hourAngle), Math.Sin(delta) * Math.Cos(phi) - Math.Cos(delta) * Math.Sin(phi) * Math.Cos(hourAngle)) * MathEx.Rad2Deg;
    Assert.InRange(aldebaran.GetAltitude(jd, greenwich) - alt, -1, 1);
    // The difference is compared as an angle, so values either side of north don't count as a full
    // turn apart.
    Assert.InRange(MathEx.Remainder(aldebaran.GetAzimuth(jd, greenwich) - az + 180, 360) - 180, -1, 1);
    Assert.InRange(alt, 40, 60);
    Assert.StartsWith("+", aldebaran.GetValueForKey("ALT", jd, null, greenwich));
    Assert.NotNull(aldebaran.GetValueForKey("AZM", jd, null, greenwich));
  }

  [Fact]
  public void StarNamesSearchAndOrdering() {
    var taurus = ObjectsDB.ConstellationObjects().ElementAt(7);
    var aldebaran = Find(taurus, 1457);
    var lambda = Find(taurus, 1239);
    var hrOnly = new Star { HR = 1234, HIP = 16000 };
    var hipOnly = new Star { HIP = 5 };
    Assert.Equal("Aldebaran", aldebaran.Title);
    Assert.Equal("λ Taurus", lambda.Title);
    // hrOnly also has a HIP number, yet its title uses HR: the fallback goes from name, to Greek
    // letter with constellation, to HR, and then to HIP.
    Assert.Equal("HR 1234", hrOnly.Title);
    Assert.Equal("HIP 5", hipOnly.Title);
    Assert.Equal(new[] { "Aldebaran", "21421", "HIP 21421", "1457", "HR 1457", "29139", "HD 29139", "Stars" }, aldebaran.Search);
    Assert.Equal("HIP 5", hipOnly.Comment);
    Assert.Equal(64, aldebaran.Icon.width);

    var sorted = new List<Star> { hipOnly, hrOnly, lambda, aldebaran };
    sorted.Sort(Star.Compare);
    // The expected order puts the two catalogue stars first, then the HIP-only star before the HR
    // star.
    Assert.Equal(new[] { aldebaran, lambda, hipOnly, hrOnly }, sorted);
  }
}

/*
 * Checks, against an in-memory SQLite database, that the sky's record classes store and read back
 * their columns and that their derived properties compute the right values from the stored ones.
 * The first test fills galaxy, globular and nebula tables and reads the type enum, the rotation
 * and the world position back from the rows. The second round-trips elliptical, interior and
 * mission rows and checks that repeated keys are rejected. Each test opens its own connection, so
 * the two tests share no state.
 */
using System.Linq;
using Evrerel.Sky;
using SQLite;
using UnityEngine;
using Xunit;

public class SkyRowsTests {

  [Fact]
  public void DeepSkyRowsDeriveTheirValues() {
    // The ":memory:" connection gives a private database that lives only as long as the
    // connection, so every table starts empty.
    var db = new SQLiteConnection(":memory:");
    db.CreateTable<DSOGalaxyInfo>();
    db.CreateTable<DSOGlobularInfo>();
    db.CreateTable<DSONebulaInfo>();
    // Each key of typeDictionary becomes one row, and its id is the row count before the insert,
    // so ids run 0, 1, 2 in enumeration order; the indexes checked below rely on that order.
    foreach (var code in DSOGalaxyInfo.typeDictionary.Keys) {
      db.Insert(new DSOGalaxyInfo { id = db.Table<DSOGalaxyInfo>().Count(), type = code });
    }
    db.Insert(new DSOGlobularInfo { id = 13, concentration = 1.5f, concentrationIndex = 5 });
    var nebula = new DSONebulaInfo { id = 42, fade = 0.5f, scale = 2, angle = 90, ra = 5.5f, dec = -5.4f };
    // BaseAxis is set through its property before the insert, and the stored axisZ column read
    // back below comes from it.
    nebula.BaseAxis = new Vector3(0, 0, 1);
    db.Insert(nebula);

    var galaxies = db.Table<DSOGalaxyInfo>().OrderBy(g => g.id).ToList();
    Assert.Equal(DSOGalaxyInfo.GalaxyType.S0, galaxies[0].Type);
    Assert.Equal(DSOGalaxyInfo.GalaxyType.SBc, galaxies[6].Type);
    Assert.Equal(DSOGalaxyInfo.GalaxyType.Irr, galaxies[15].Type);
    // Type looks the code up in typeDictionary, so a code outside it throws rather than mapping to
    // some default.
    Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => new DSOGalaxyInfo { type = "Sd" }.Type);

    var globular = db.Table<DSOGlobularInfo>().Single();
    Assert.Equal(1.5f, globular.concentration);
    Assert.Equal(5, globular.concentrationIndex);

    var read = db.Table<DSONebulaInfo>().Single();
    Assert.Equal(1f, read.axisZ);
    // With angle 90 about the stored Z axis, BaseRotation turns the X unit vector onto Y, to five
    // decimals.
    var turned = read.BaseRotation * new Vector3(1, 0, 0);
    Assert.Equal(0, turned.x, 5);
    Assert.Equal(1, turned.y, 5);
    // position is derived from the stored ra and dec by the same conversion; only x and z are
    // compared.
    var expected = SkyUtils.RaDecToWorld(5.5f, -5.4f);
    Assert.Equal((float)expected.x, read.position.x, 5);
    Assert.Equal((float)expected.z, read.position.z, 5);
  }

  [Fact]
  public void StoredRecordsAreReadBack() {
    var db = new SQLiteConnection(":memory:");
    db.CreateTable<EllipticalObject>();
    db.CreateTable<InteriorObject>();
    db.Insert(new EllipticalObject { id = 1, type = SkyObjectType.Comet, name = "1P/Halley", epoch = 2446467.5, eccentricity = 0.967, semiMajorAxis = 17.8, hasModel = 1, hasTexture = true, radius = 5.5f, fromServer = true });
    db.Insert(new InteriorObject { name = "Core", parentID = 3, layer = 2, radius = 0.19f, angle = 45 });
    var comet = db.Get<EllipticalObject>(1);
    Assert.Equal(SkyObjectType.Comet, comet.type);
    Assert.Equal(0.967, comet.eccentricity);
    Assert.True(comet.hasTexture && comet.fromServer);
    Assert.Equal(5.5f, comet.radius);
    // id is the primary key of the elliptical table, so a second row with id 1 fails.
    Assert.Throws<SQLiteException>(() => db.Insert(new EllipticalObject { id = 1 }));
    Assert.Equal(0.19f, db.Table<InteriorObject>().Single().radius);

    // A mission's key is the pair of its id and parent.
    foreach (var table in new[] { "OrbitMissionObject", "LandingMissionObject", "PassingMissionObject" }) {
      // Each table is created with plain SQL listing the columns the row classes map, so Insert
      // and Table below bind to these names.
      db.Execute("create table " + table + " (id integer, parent integer, name text, modelTag text, epoch real, period real, semiMajorAxis real, eccentricity real, inclination real, ascendingNode real, argOfPericenter real, meanAnomaly real, latitude real, longitude real, orbit real, primary key (id, parent))");
    }
    db.Insert(new OrbitMissionObject { id = 1, parent = 3, name = "Station", modelTag = "ISS", period = 0.064, inclination = 51.6 });
    // Same id as the Station row but a different parent, so this insert succeeds.
    db.Insert(new OrbitMissionObject { id = 1, parent = 10, name = "Orbiter", period = 1.2 });
    db.Insert(new LandingMissionObject { id = 2, parent = 10, name = "Lander", latitude = 0.67, longitude = 23.47 });
    db.Insert(new PassingMissionObject { id = 3, parent = 5, name = "Probe", latitude = 1, longitude = 2, orbit = 3 });
    // Repeats the (1, 3) pair of the first row and so breaks the composite key.
    Assert.Throws<SQLiteException>(() => db.Insert(new OrbitMissionObject { id = 1, parent = 3 }));
    // Ordered by parent, 3 before 10, which puts Station first.
    var orbits = db.Table<OrbitMissionObject>().OrderBy(m => m.parent).ToList();
    Assert.Equal(new[] { "Station", "Orbiter" }, orbits.Select(m => m.name));
    Assert.Equal(51.6, orbits[0].inclination);
    Assert.Equal(23.47, db.Table<LandingMissionObject>().Single().longitude);
    Assert.Equal(3, db.Table<PassingMissionObject>().Single().orbit);
  }
}

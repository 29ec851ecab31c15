using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 13, 16, 7, 8, 18 and 20: the airlock, moving, debris, mining, voidmites and the world marker.</summary>
    public class OutsideJobsTests
    {
        const string ChamberLever = "PlayerShip_Lever_VoidChamberGoOutside";

        /// <summary>From the respawn point: the inner door opened, into the chamber, its lever pulled.</summary>
        static readonly string[] IntoTheChamber =
        {
            "hold Space 1.2",
            "aim PlayerShip_Lever_VoidChamberInsideShip", "hold W 0.4", "press F", "wait 1",
            "aim Zone_VoidChamber", "hold W 1.2", "aim " + ChamberLever, "hold W 1", "aim " + ChamberLever, "press F",
        };

        /// <summary>In the space suit once the outer door is open: out of it.</summary>
        static readonly string[] OutOfTheDoor =
        {
            "aim Zone_VoidChamber", "hold W 0.5", "wait 0.5", "aim Door_Outside", "mouse 0 20", "hold W 1.5", "wait 1",
        };

        static void GoOutside(Play play) => play.Run(IntoTheChamber.Concat(new[] { "wait 4.5" }).Concat(OutOfTheDoor).ToArray());

        /// <summary>Turns to the nearest NAME and floats to it, as a player does, until it is within reach.</summary>
        static string FloatTo(Play play, string name, float reach)
        {
            for (int i = 0; i < 40; i++)
            {
                Match seen = Regex.Match(play.Run("aim " + name, "show"), @"centre on \S+ at ([\d.]+)");
                float distance = seen.Success ? float.Parse(seen.Groups[1].Value, CultureInfo.InvariantCulture) : 99;
                if (distance <= reach) return play.Run("show");
                play.Run($"hold W {System.Math.Clamp((distance - reach - 1) / 4, 0.1f, 2f).ToString(CultureInfo.InvariantCulture)}", "wait 0.3");
            }
            return play.Run("show");
        }

        static bool Open(S_PlayerShip_Door door) => door.transform.GetChild(0).localPosition.x < -2;

        [Fact]
        public void AirlockTakesThePlayerOutAndBack()
        {
            Play play = new Play(1);
            S_PlayerShip_Modules_VoidChamber chamber = S_PlayerShip.instance.voidChamber;
            play.Run(IntoTheChamber.Take(5).ToArray());
            Assert.True(Open(chamber.doorInside));
            play.Run(IntoTheChamber.Skip(5).Concat(new[] { "wait 2.6" }).ToArray());
            string sealedIn = play.Run("show", "inspect GameControl", "inspect SFX");
            Assert.False(Open(chamber.doorInside));
            Assert.False(Open(chamber.doorOutside));
            Assert.Contains("sound: Alarm", sealedIn);
            Assert.Contains("currentControlMode: FirstPerson_OutsideShip", sealedIn);
            Assert.Contains("audioMixer: Mixer (snapshot OutSpace)", sealedIn);
            play.Run("wait 1.9");
            Assert.True(Open(chamber.doorOutside));

            play.Run(OutOfTheDoor);
            play.Run("aim Zone_VoidChamber", "hold W 1.2", "wait 0.5");
            Assert.Contains("F: use", FloatTo(play, ChamberLever, 1.3f));
            play.Run("press F", "wait 1");
            Assert.False(Open(chamber.doorOutside));
            string back = play.Run("wait 3.5", "show", "inspect GameControl", "inspect SFX");
            Assert.Contains("currentControlMode: FirstPerson_InsideShip", back);
            Assert.Contains("audioMixer: Mixer (snapshot InsideShip)", back);
            Assert.Matches(@"view: camera at \([-\d.]+, 1.4, ", back);
            Assert.True(S_GeneralControl.instance.s_firstPersonController.enabled);
            Assert.True(S_GeneralControl.instance.s_firstPersonController.transform.up.y > 0.99f);
            Assert.True(Open(chamber.doorInside));
        }

        [Fact]
        public void DebrisIsCollected()
        {
            Play play = new Play(1);
            GoOutside(play);
            Assert.Contains("F: collect the metal scraps", FloatTo(play, "SpaceDebris", 1.4f));
            string debris = play.Run("inspect SpaceDebris").Split('\n')[0];
            string after = play.Run("press F", "show");
            Assert.Contains("Metal scraps collected", after);
            Assert.Contains("ScrapCount: 1", after);
            Assert.Contains("sound: MetalScrapsCollected", after);
            Assert.NotEqual(debris, play.Run("inspect SpaceDebris").Split('\n')[0]);
        }

        /// <summary>The mining bar shows only while the button is held, so it is read from the interactor.</summary>
        static float MiningBar() => S_Player.instance.GetComponent<S_PlayerInteractor>().mininingBar.rectTransform.localScale.x;

        [Fact]
        public void OilAsteroidIsMinedWithTheDrill()
        {
            Play play = new Play(1);
            GoOutside(play);
            // The bat is in hand: the rock asks for the drill.
            Assert.Contains("You need the drill (2) to mine this", FloatTo(play, "Asteroid_Oil", 1.8f));
            Assert.Contains("Hold the left button to drill", play.Run("press 2", "show"));
            string rock = play.Run("inspect Asteroid_Oil").Split('\n')[0];
            play.Run("hold Mouse0 2");
            float drilled = MiningBar();
            // Looking away for 4 s drains a second of the progress.
            play.Run("mouse 90 0", "wait 4", "aim Asteroid_Oil", "hold Mouse0 0.02");
            float resumed = MiningBar();
            Assert.InRange(drilled, 0.45f, 0.55f);
            Assert.InRange(resumed, drilled - 0.3f, drilled - 0.2f);
            string mined = play.Run("hold Mouse0 3.2", "show");
            Assert.Contains("Oil mineral collected", mined);
            Assert.Contains("OilCount: 1", mined);
            Assert.Contains("Particles_Oil(Clone): active true", play.Run("inspect Particles_Oil"));
            Assert.NotEqual(rock, play.Run("inspect Asteroid_Oil").Split('\n')[0]);
        }

        [Fact]
        public void WorldMarkerPointsAtThePortalThenAtTheShip()
        {
            Play play = new Play(1);
            const string Marker = "image WorldMarker/WorldMarkerCanvas/Marker(Clone)/Arrow: ";
            Assert.DoesNotContain(Marker, play.Run("hold Space 1.2", "show"));
            // With the voidolite goal met, inside the ship the marker stands on the far portal.
            S_Player.instance.voidoliteUnits = S_Player.instance.voidoliteNeeded;
            Assert.Contains(Marker + "PortalMarker", play.Run("wait 0.1", "show"));
            Assert.Equal(Position(play.Run("inspect Portal")), Position(play.Run("inspect Marker(Clone)")));
            // Outside, near the ship it is hidden; more than 35 units away it stands on the ship, at the origin.
            GoOutside(play);
            Assert.DoesNotContain(Marker, play.Run("show"));
            string far = play.Run("hold W 9", "show");
            Assert.Contains(Marker + "ShipMarker", far);
            Assert.Equal("(0, 0, 0)", Position(play.Run("inspect Marker(Clone)")));
        }

        static string Position(string inspected) => Regex.Match(inspected, @"position (\([^)]*\))").Groups[1].Value;
    }
}

using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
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

        /// <summary>How far the object in the centre of the view is, when its name begins with NAME; else 99.</summary>
        static float Centre(string shown, string name)
        {
            Match seen = Regex.Match(shown, "centre on " + name + @"\S* at ([\d.]+)");
            return seen.Success ? float.Parse(seen.Groups[1].Value, CultureInfo.InvariantCulture) : 99;
        }

        /// <summary>Turns to the nearest NAME and floats to it, as a player does, until it is within reach.</summary>
        static string FloatTo(Play play, string name, float reach)
        {
            for (int i = 0; i < 40; i++)
            {
                float distance = Centre(play.Run("aim " + name, "show"), "");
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

        /// <summary>The camera's place and facing as the screen shows them.</summary>
        static (Vector3 at, Vector3 facing) View(string shown)
        {
            float[] n = Regex.Match(shown, @"view: camera at \(([-\d.]+), ([-\d.]+), ([-\d.]+)\) facing \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)")
                .Groups.Values.Skip(1).Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();
            return (new Vector3(n[0], n[1], n[2]), new Vector3(n[3], n[4], n[5]));
        }

        [Fact]
        public void PlayerWalksRunsJumpsAndFloats()
        {
            Play play = new Play(1);
            // Walking along the cabin at 3 u/s, running at 6, jumping off the floor and landing again.
            Vector3 start = View(play.Run("hold Space 1.2", "show")).at;
            Vector3 walked = View(play.Run("hold W 0.5", "show")).at;
            Vector3 ran = View(play.Run("hold LeftShift W 0.5", "show")).at;
            Assert.InRange(walked.z - start.z, 1.2f, 1.6f);
            Assert.InRange(ran.z - walked.z, 2.5f, 3.1f);
            Assert.InRange(View(play.Run("press Space", "wait 0.2", "show")).at.y, 1.6f, 2.2f);
            Assert.Equal(1.4f, View(play.Run("wait 1", "show")).at.y);
            Assert.Equal(new Vector3(1, 0, 0), View(play.Run("mouse 45 0", "show")).facing);

            // On a tilted ship the walking body turns about its own up, the ship's, and keeps it.
            Transform model = S_GeneralControl.instance.s_ShipController.playerShipModel.transform;
            Transform walker = S_GeneralControl.instance.s_firstPersonController.transform;
            Quaternion level = walker.rotation;
            model.rotation = walker.rotation = Quaternion.Euler(0, 0, 30);
            play.Run("mouse 45 0");
            Assert.True(Vector3.Dot(model.up, walker.up) > 0.9999f, "up turned to " + walker.up);
            model.rotation = Quaternion.identity;
            walker.rotation = level;

            // The zones report the chamber and the cabin as the player walks between them.
            Assert.Contains("F: use", FloatTo(play, "PlayerShip_Lever_VoidChamberInsideShip", 1.3f));
            play.Run("press F", "wait 1", "aim Zone_VoidChamber", "hold W 1.6");
            Assert.Contains("currentPlayerZone: InVoidChamberOrOutside", play.Run("inspect GameControl"));
            Assert.Contains("currentPlayerZone: InsideShip", play.Run("hold S 0.8", "inspect GameControl"));

            // In the space suit outside: thrust along each axis, roll and turn.
            play.Run(IntoTheChamber.Skip(5).Concat(new[] { "wait 4.5" }).Concat(OutOfTheDoor).ToArray());
            Transform body = S_GeneralControl.instance.s_FirstPersonControllerInSpace.transform;
            foreach (var (key, sign, axis) in new[] { ("W", 1, 0), ("S", -1, 0), ("D", 1, 1), ("A", -1, 1), ("Space", 1, 2), ("LeftControl", -1, 2) })
            {
                Vector3 direction = sign * new[] { body.forward, body.right, body.up }[axis];
                Vector3 from = View(play.Run("show")).at;
                Vector3 moved = View(play.Run($"hold {key} 0.3", "wait 1", "show")).at - from;
                Assert.True(Vector3.Dot(moved.normalized, direction) > 0.95f, key + " moved " + moved);
            }
            Vector3 up = body.up, facing = View(play.Run("show")).facing;
            play.Run("hold Q 0.5", "wait 0.5");
            Assert.InRange(Vector3.Dot(up, body.up), 0f, 0.9986f); // turned 3 to 90 degrees
            Assert.InRange(Vector3.Dot(facing, View(play.Run("mouse 10 0", "show")).facing), 0.906f, 0.966f); // 15 to 25 degrees
        }

        [Fact]
        public void RespawnDuringTheAirlockCycleStopsItAndTheAirlockWorksAgain()
        {
            // Handed to the space suit in the chamber, the player dies (X) and respawns inside (Space) before
            // the outer door opens: the respawn brings back the walking mode, and the cycle opens no door later.
            Play play = new Play(1);
            S_PlayerShip_Modules_VoidChamber chamber = S_PlayerShip.instance.voidChamber;
            play.Run(IntoTheChamber.Concat(new[] { "wait 2.7" }).Concat(Enumerable.Repeat("press X", 6)).Append("press Space").ToArray());
            Assert.Contains("currentControlMode: FirstPerson_InsideShip", play.Run("inspect GameControl"));
            Assert.Contains("audioMixer: Mixer (snapshot InsideShip)", play.Run("inspect SFX"));
            play.Run("wait 3");
            Assert.False(Open(chamber.doorOutside));
            Assert.Contains("currentControlMode: FirstPerson_InsideShip", play.Run("inspect GameControl"));

            // Both levers are free again: the airlock takes the player out as before.
            play.Run(IntoTheChamber.Skip(1).Concat(new[] { "wait 4.5" }).ToArray());
            Assert.True(Open(chamber.doorOutside));
            Assert.Contains("currentControlMode: FirstPerson_OutsideShip", play.Run("inspect GameControl"));
        }

        [Fact]
        public void DebrisIsCollected()
        {
            Play play = new Play(1);
            GoOutside(play);
            Assert.Contains("F: collect the metal scraps", FloatTo(play, "SpaceDebris", 1.4f));
            string after = play.Run("press F", "show");
            Assert.Contains("Metal scraps collected", after);
            Assert.Contains("ScrapCount: 1", after);
            Assert.Contains("sound: MetalScrapsCollected", after);
            // The debris is gone from in front of the player, and its prompt with it.
            Assert.DoesNotContain("F: collect the metal scraps", after);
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
            Assert.DoesNotContain("Hold the left button to drill", mined);
            Assert.Contains("Particles_Oil(Clone): active true", play.Run("inspect Particles_Oil"));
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

        [Fact]
        public void VoidmiteComesHitsAndDiesToTheBat()
        {
            Play play = new Play(1);
            play.Run("hold Space 1.2");
            // The missions before it met as the game counts them, then the thrusters repaired to 25:
            // the spawner starts 11 s on, about t = 12 s, and its first voidmite comes 30 s later.
            S_Player.instance.oilUnits = 2;
            S_PlayerShip.instance.oilStation.oilToConsume = 1;
            S_Player.instance.spaceDebrisUnits = 2;
            S_PlayerShip.instance.thrusters.systemHealth = 25;
            GoOutside(play);
            // Floated a few units clear of the hull, so a voidmite's dash at the player cannot graze the ship.
            Assert.Contains("inspect: nothing named Voidmite", play.Run("hold W 1", "wait 26", "inspect Voidmite"));
            string shown = "";
            for (int i = 0; i < 100 && !shown.Contains("sound: VoidmiteAttack"); i++) shown = play.Run("wait 0.25", "show");
            Assert.Contains("PlayerResources/HealthBar: 0.85", shown);

            string firstHit = null, hit = "";
            for (int i = 0; i < 100 && !hit.Contains("sound: VoidmiteDead"); i++)
            {
                if (Centre(play.Run("aim Voidmite", "show"), "Voidmite") > 1.6f) { play.Run("wait 0.1"); continue; }
                hit = play.Run("press Mouse0", "wait 0.15", "show", "inspect Voidmite(Clone)", "wait 0.3");
                firstHit ??= hit;
            }
            Assert.Contains("sound: VoidmiteHurt", firstHit);
            Assert.Contains("currentState: Recoil", firstHit);
            Assert.Contains("sound: VoidmiteDead", hit);
            Assert.Contains("currentState: Dead", hit);
            Assert.Contains("Particles_Voidmite(Clone): active true", play.Run("inspect Particles_Voidmite"));
        }

        static string Position(string inspected) => Regex.Match(inspected, @"position (\([^)]*\))").Groups[1].Value;
    }
}

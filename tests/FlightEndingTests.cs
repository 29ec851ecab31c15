using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 15, 17 and 21: flying the ship, the missions, the portal and the ending.</summary>
    public class FlightEndingTests
    {
        static Rigidbody ShipBody => S_PlayerShip.instance.GetComponent<Rigidbody>();
        static Vector3 ShipAt => S_PlayerShip.instance.transform.position;

        /// <summary>Walks from the respawn point to the thruster lever and pulls it, then sits in the captain's chair.</summary>
        static void SwitchOnThrustersAndSit(Play play) =>
            play.Run("hold Space 1.2", "aim Lever_Thruster", "hold W 1.8", "aim Lever_Thruster", "press F",
                "aim CaptainChair", "hold W 0.7", "aim CaptainChair", "press F", "wait 1.2");

        [Fact]
        public void FlyingTheShip()
        {
            Play play = new Play(1);
            SwitchOnThrustersAndSit(play);
            Assert.Equal(S_GeneralControl.CurrentControlMode.Ship, S_GeneralControl.instance.currentControlMode);
            Assert.True(S_PlayerShip.instance.thrusters.moduleEnabled);

            // The thrusters are still broken: a notice instead of a move.
            Assert.Contains("YOU CAN'T TRAVEL WITHOUT THRUSTERS", play.Run("hold W 0.5", "show"));
            Assert.True(ShipAt.magnitude < 0.01f);

            S_PlayerShip.instance.thrusters.systemHealth = 100; // as the welder leaves them
            string forward = play.Run("hold W 1", "show");
            Assert.Contains("sound: ThrustersFromInside", forward);
            Assert.True(ShipAt.z > 2, "W: " + ShipAt);
            // C brakes: from full speed to almost still in a third of a second.
            play.Run("hold C 0.3");
            Assert.True(ShipBody.linearVelocity.magnitude < 0.5f, "C: " + ShipBody.linearVelocity);

            // Each key moves the ship its way along the ship's axes.
            foreach (var (key, way) in new[] { ("S", -Vector3.forward), ("D", Vector3.right), ("A", Vector3.left), ("Space", Vector3.up), ("LeftControl", Vector3.down) })
            {
                Vector3 before = ShipAt;
                play.Run($"hold {key} 0.4", "hold C 0.2");
                Assert.True(Vector3.Dot(ShipAt - before, way) > 0.2f, $"{key}: from {before} to {ShipAt}");
            }

            // Q rolls one way, E the other; a big mouse flick turns the ship no faster than its limit.
            Transform ship = S_PlayerShip.instance.transform;
            play.Run("hold Q 0.5");
            Assert.True(ship.up.x < -0.05f, "Q: " + ship.up);
            play.Run("hold E 1");
            Assert.True(ship.up.x > 0.05f, "E: " + ship.up);
            Vector3 heading = ship.forward;
            // Two frames of movement: a frame with no fixed step in it would drop a single one.
            play.Run("mouse 1000 0", "mouse 1000 0", "wait 0.1");
            Assert.True(ShipBody.angularVelocity.magnitude <= 3.001f, "turn: " + ShipBody.angularVelocity);
            Assert.True(Vector3.Dot(heading, ship.forward) < 0.94f, "mouse: " + ship.forward);

            // The middle button swaps the inside camera for the outside one, behind the ship.
            string inside = play.Run("show"), outside = play.Run("press Mouse2", "show");
            string View(string s) => s.Split('\n').First(l => l.StartsWith("view:"));
            Assert.NotEqual(View(inside), View(outside));
            Assert.False(S_GeneralControl.instance.s_ShipController.cameraInside);
        }

        static int Notices(string shown, string text) =>
            shown.Split('\n').Count(l => l.Contains("LevelUpNotification(Clone)/Text: " + text));

        [Fact]
        public void NoticeSaysWhatIsMissingAtMostEveryFiveSeconds()
        {
            Play play = new Play(1);
            play.Run("hold Space 1.2", "aim CaptainChair", "hold W 1.6", "aim CaptainChair", "press F", "wait 1.2", "press V");
            Assert.Equal(1, Notices(play.Run("hold W 0.2", "show"), "YOU CAN'T TRAVEL WITHOUT THRUSTERS AND ELECTRICITY"));

            // The thrusters mended and switched on, as the welder and the lever leave them; the generator is still off.
            S_PlayerShip.instance.thrusters.systemHealth = 100;
            S_PlayerShip.instance.thrusters.moduleEnabled = true;
            string again = play.Run("wait 1", "hold W 0.2", "show");
            Assert.Equal(1, Notices(again, ""));
            Assert.Equal(0, Notices(again, "YOU CAN'T TRAVEL WITHOUT ELECTRICITY"));
            string later = play.Run("wait 3.7", "hold W 0.2", "show");
            Assert.Equal(1, Notices(later, "YOU CAN'T TRAVEL WITHOUT ELECTRICITY"));
            Assert.True(ShipAt.magnitude < 0.01f);
        }

        [Fact]
        public void MissionsInTurn()
        {
            Play play = new Play(1);
            S_Player player = S_Player.instance;
            const string Log = "text HUD/Gameplay/MissionLog/MissionPanel/MissionText: ⊙ ";
            Assert.Contains(Log + "Go outside and drill 2 OIL rocks (0/2)", play.Run("hold Space 1.2", "wait 2.2", "show"));
            player.oilUnits = 1;
            Assert.Contains(Log + "Go outside and drill 2 OIL rocks (1/2)", play.Run("wait 0.1", "show"));

            // Each goal met: the goal sound, the log fades out, and 3 s later the next mission.
            void Next(System.Action meetGoal, string mission)
            {
                meetGoal();
                string done = play.Run("wait 0.1", "show");
                Assert.Contains("sound: GoalCompleted", done);
                string next = play.Run("wait 3.5", "show");
                Assert.Contains(Log + mission, next);
                Assert.Single(next.Split('\n'), l => l.StartsWith(Log));
            }
            Next(() => player.oilUnits = 2, "Produce OIL to consume in the Oil Station of the ship");
            Next(() => S_PlayerShip.instance.oilStation.oilToConsume = 1, "Collect 2 units of space debris (0/2)");
            player.spaceDebrisUnits = 1;
            Assert.Contains(Log + "Collect 2 units of space debris (1/2)", play.Run("wait 0.1", "show"));
            Next(() => player.spaceDebrisUnits = 2, "Use debris to repair thrusters");
            Next(() => S_PlayerShip.instance.thrusters.systemHealth = 25, "Mine 20 voidolite ores");

            // The voidolite mission shows the target bar, then closes; the portal mission follows the goal.
            string bar = play.Run("wait 4.2", "show");
            Assert.Contains("bar HUD/Gameplay/Alive/VoidoliteBar", bar);
            Assert.DoesNotContain(Log, bar);
            player.voidoliteUnits = player.voidoliteNeeded;
            Assert.Contains(Log + "Drive your ship through the portal", play.Run("wait 2.6", "show"));

            // A mission shown while the last one still fades out can be completed in its turn.
            S_MissionLog.instance.CompleteMission("find_voidolite2");
            S_MissionLog.instance.ShowMission("next", "Next");
            Assert.Contains(Log + "Next", play.Run("wait 1", "show"));
            S_MissionLog.instance.CompleteMission("next");
            Assert.DoesNotContain(Log, play.Run("wait 1", "show"));
        }

        /// <summary>Shows the screen each second until the ending's buttons are up; the ending texts in the order they first appeared.</summary>
        static string[] EndingTexts(Play play)
        {
            var seen = new System.Collections.Generic.List<string>();
            for (int second = 0; second < 45 && !seen.Any(t => t.Contains("Button_Quit")); second++)
                foreach (string line in play.Run("wait 1", "show").Split('\n'))
                {
                    string text = line.Trim();
                    if (text.StartsWith("text Story/StoryContainer/") && !seen.Contains(text)) seen.Add(text);
                }
            return seen.ToArray();
        }

        static readonly string[] Ending =
        {
            "text Story/StoryContainer/EndingSlide1/Text: Ending slide 1 of 5",
            "text Story/StoryContainer/EndingSlide2/Text: Ending slide 2 of 5",
            "text Story/StoryContainer/EndingSlide3/Text: Ending slide 3 of 5",
            "text Story/StoryContainer/EndingSlide4/Text: Ending slide 4 of 5",
            "text Story/StoryContainer/EndingSlide5/Text: Ending slide 5 of 5",
        };

        [Fact]
        public void FlyingThroughThePortalEndsTheGame()
        {
            Play play = new Play(1);
            SwitchOnThrustersAndSit(play);
            S_PlayerShip.instance.thrusters.systemHealth = 100;
            M_Portal portal = S_GeneralControl.instance.portal;
            Vector3 at = portal.transform.position;
            Assert.True(Mathf.Abs(at.x) >= 60 && Mathf.Abs(at.y) >= 60 && Mathf.Abs(at.z) >= 60, "portal at " + at);

            // It pulses; its plane stays shut until the voidolite goal is met.
            Color glow = portal.portalMaterial.GetColor("_EmissionColor");
            Assert.Contains("PortalPlane: active false", play.Run("wait 0.2", "inspect PortalPlane"));
            Assert.NotEqual(glow, portal.portalMaterial.GetColor("_EmissionColor"));
            S_Player.instance.voidoliteUnits = S_Player.instance.voidoliteNeeded;
            Assert.Contains("PortalPlane: active true", play.Run("wait 0.1", "inspect PortalPlane"));

            // The ship brought 14 units short of the portal and flown in with W.
            S_PlayerShip.instance.transform.position = at - new Vector3(0, 0, 14);
            play.Run("aim Portal", "wait 0.5");
            Assert.False(S_GeneralControl.instance.playerHasFinished);
            play.Run("hold W 2");
            Assert.True(S_GeneralControl.instance.playerHasFinished);
            string[] texts = EndingTexts(play);
            Assert.Equal(Ending, texts.Where(t => t.Contains("EndingSlide")));
            Assert.Contains("text Story/StoryContainer/PressSpaceToContinue/Button_ContinueWithTheGame/Label: Continue with the game", texts);

            // Continue: the story goes and the ship flies again.
            string back = play.Run("click Button_ContinueWithTheGame", "wait 0.5", "show");
            Assert.DoesNotContain("Story/StoryContainer", back);
            Vector3 before = S_PlayerShip.instance.transform.position;
            play.Run("hold W 0.5");
            Assert.True((S_PlayerShip.instance.transform.position - before).magnitude > 0.3f);
        }

        [Fact]
        public void KEndsTheGameAndQuitGoesToTheMainMenu()
        {
            Play play = new Play(1);
            string early = play.Run("hold Space 1.2", "press K", "wait 4", "show", "click Button_Quit");
            Assert.Contains(Ending[0], early);
            Assert.Contains("click: no active, interactable button named Button_Quit", early);
            Assert.Contains("Button_Quit", EndingTexts(play).Last());
            Assert.Contains("screen: scene 0", play.Run("click Button_Quit", "wait 0.1", "show"));
        }
    }
}

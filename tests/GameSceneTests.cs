/*
 * Drives the game scene through a scripted Play session: Run sends input and wait commands and
 * returns the printed screen, and each test checks that text or reads the game's singletons
 * afterwards. Every test builds its own Play(1), and most first hold Space for 1.2 s, which the
 * first test shows skips the intro. Singletons such as S_Player.instance are read after Run, so
 * after a restart they refer to the reloaded scene. Line picks one trimmed line out of a printed
 * dump, so two dumps can be compared on that line alone.
 */
using ObvoDex.Astervoid;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 2, 3, 4, 5, 19, 22, 23 and 25: the game scene's intro, HUD, menu, health and screens.</summary>
    public class GameSceneTests
    {
        /// <summary>
        /// Returns the first trimmed line that begins with start, or null when no line does, which
        /// is why the scrolling-text test asserts it is not null before comparing.
        /// </summary>
        static string Line(string printed, string start) =>
            printed.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(start));

        [Fact]
        public void IntroSlidesFadeInTurnAndHoldingSpaceEndsIt()
        {
            Play play = new Play(1);
            // Two seconds in, the first slide shows; by six seconds the second has replaced it and
            // the HUD counters are still hidden.
            Assert.Contains("Slide1/Text: Intro slide 1 of 6", play.Run("wait 2", "show"));
            string second = play.Run("wait 4", "show");
            Assert.Contains("Slide2/Text: Intro slide 2 of 6", second);
            Assert.DoesNotContain("OilCount", second);

            // Space held half a second does not skip; held over a second it does.
            Assert.Contains("StoryContainer/Slide2", play.Run("hold Space 0.5", "show"));
            string after = play.Run("hold Space 1.2", "wait 1.5", "show");
            Assert.DoesNotContain("StoryContainer", after);
            Assert.Contains("PlayerResources/OilCount: 0", after);
            Assert.True(S_GeneralControl.instance.gameHasInitiated);
        }

        [Fact]
        public void HudFollowsCountersHealthAndShipSystems()
        {
            Play play = new Play(1);
            play.Run("hold Space 1.2", "wait 1.5");
            S_Player.instance.energyUnits = 3;
            string hud = play.Run("press X", "show");
            Assert.Contains("PlayerResources/EnergyCount: 3", hud);
            // One X press drops the bar from 1 to 0.8; the death test below shows two presses give
            // 0.6.
            Assert.Contains("PlayerResources/HealthBar: 0.8", hud);
            Assert.DoesNotContain("ShipSystems", hud);

            // In the captain's chair the ship's system lights replace the player's panel.
            S_GeneralControl.instance.ChangeController_PlayerToShip();
            string ship = play.Run("wait 2", "show");
            Assert.Contains("ShipSystems/Light_Generator: GeneratorLight", ship);
            Assert.DoesNotContain("PlayerResources", ship);
            // With the generator on, its light is pure green while the broken thrusters show pure
            // red; pressing V switches the generator off and its light turns red as well.
            Assert.Contains("color: RGBA(0.000, 1.000, 0.000, 1.000)", play.Run("inspect Light_Generator"));
            Assert.Contains("color: RGBA(1.000, 0.000, 0.000, 1.000)", play.Run("inspect Light_Thrusters"));
            Assert.Contains("color: RGBA(1.000, 0.000, 0.000, 1.000)", play.Run("press V", "inspect Light_Generator"));
        }

        [Fact]
        public void PauseMenuStopsTimeShowsEachPanelAndRestartsOrQuits()
        {
            Play play = new Play(1);
            play.Run("hold Space 1.2", "wait 1");
            string paused = play.Run("press Escape", "show");
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("Menu_Main/Title: Paused", paused);
            // An identical screen line one second later shows that nothing moved while the time
            // scale was 0.
            Assert.Equal(Line(paused, "screen:"), Line(play.Run("wait 1", "show"), "screen:"));

            Assert.Contains("Menu_HowToPlay/Title", play.Run("click Button_HowToPlay", "show"));
            Assert.DoesNotContain("Menu_HowToPlay", play.Run("click Button_BackFromHowToPlay", "show"));
            string credits = play.Run("click Button_Credits", "show");
            Assert.Contains("Menu_Credits/Title", credits);
            Assert.DoesNotContain("Menu_Main", credits);
            Assert.Contains("Menu_Main/Title", play.Run("click Button_BackFromCredits", "show"));
            Assert.DoesNotContain("InGameMenu", play.Run("click Button_Resume", "show"));
            Assert.Equal(1, Time.timeScale);

            // Restart asks first, then reloads the game: the intro plays again.
            S_Player.instance.oilUnits = 4;
            Assert.Contains("Menu_ConfirmRestart/Title", play.Run("press Escape", "click Button_Restart", "show"));
            Assert.Contains("Slide1/Text", play.Run("click Button_ConfirmRestart", "wait 3", "show"));
            // The oil set to 4 just before reading 0 shows S_Player.instance now refers to a
            // freshly loaded player.
            Assert.Equal(0, S_Player.instance.oilUnits);
            // The old HUD's alive-status panels let go of the player's static event with the reload.
            var alive = (System.Delegate)typeof(S_Player).GetField("OnAliveStatusChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            Assert.All(alive.GetInvocationList(), handler => Assert.True((Object)handler.Target));

            play.Run("hold Space 1.2", "press Escape", "click Button_Quit");
            // Quit only asks for confirmation first; the request is checked after the confirm
            // click and a 2 s wait.
            Assert.False(Engine.QuitRequested);
            play.Run("click Button_ConfirmQuit", "wait 2");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void DamageKillsThePlayerAndSpaceRespawnsAtTheRechargeStation()
        {
            Play play = new Play(1);
            play.Run("hold Space 1.2", "wait 1.5", "hold W 0.5");
            // The short walk with W comes first; two X presses then leave 0.6 of the bar.
            Assert.Contains("HealthBar: 0.6", play.Run("press X", "press X", "show"));
            // Health regenerates between presses, so a sixth is needed to reach 0.
            string dead = play.Run("press X", "press X", "press X", "press X", "show");
            Assert.Contains("Dead/DeadMessage: You are dead", dead);
            Assert.DoesNotContain("PlayerResources", dead);

            // Dead, the player does not move.
            Vector3 before = S_Player.instance.playerTransform.position;
            play.Run("hold W 0.5");
            Assert.True(Vector3.Distance(before, S_Player.instance.playerTransform.position) < 0.05f);

            // A single Space press respawns here, unlike the intro, which needs Space held over a
            // second; health comes back full.
            string alive = play.Run("press Space", "show");
            Assert.DoesNotContain("DeadMessage", alive);
            Assert.Contains("HealthBar: 1", alive);
            Vector3 respawn = S_PlayerShip.instance.rechargeStation.respawnOriginTransform.position;
            Assert.True(Vector3.Distance(respawn, S_Player.instance.playerTransform.position) < 0.1f);
        }

        [Fact]
        public void NotificationsFadeInPushOlderUpAndGo()
        {
            Play play = new Play(1);
            play.Run("hold Space 1.2", "wait 1.5");
            Assert.Contains("SimpleNotifications/Notification(Clone)/Text: Text", play.Run("press T", "wait 0.5", "show"));
            play.Run("press T", "wait 0.5");
            RectTransform[] shown = GameObject.Find("SimpleNotifications").transform.Cast<RectTransform>().ToArray();
            Assert.Equal(2, shown.Length);
            // The first child sits exactly 85 units above the second.
            Assert.Equal(85, shown[0].anchoredPosition.y - shown[1].anchoredPosition.y);
            // After 4.5 s more, every simple notification has faded and been removed.
            Assert.DoesNotContain("Notification(Clone)", play.Run("wait 4.5", "show"));

            // Two shown in one frame stand apart too; simple ones leave the level-up ones in their own container.
            S_Notifications.instance.ShowLevelUpNotification("Level up");
            Transform levelUp = GameObject.Find("LevelUpNotifications").transform.GetChild(0);
            Vector2 levelUpAt = ((RectTransform)levelUp).anchoredPosition;
            S_Notifications.instance.ShowSimpleNotification("One");
            S_Notifications.instance.ShowSimpleNotification("Two");
            play.Run("wait 0.1");
            shown = GameObject.Find("SimpleNotifications").transform.Cast<RectTransform>().ToArray();
            Assert.Equal(85, shown[0].anchoredPosition.y - shown[1].anchoredPosition.y);
            Assert.Equal(levelUpAt, ((RectTransform)levelUp).anchoredPosition);
        }

        [Fact]
        public void AsteroidFieldSurroundsTheShipAndDrifts()
        {
            Play play = new Play(1);
            // Spawned objects are told apart by the "(Clone)" suffix; the prefix "Asteroid("
            // matches only plain asteroids, not Asteroid_Big, Asteroid_Energy and the others.
            GameObject[] field = Engine.SceneObjects.Where(o => o.name.EndsWith("(Clone)")).ToArray();
            foreach (string kind in new[] { "Asteroid_Big", "Asteroid(", "Asteroid_Energy", "Asteroid_Oil", "SpaceDebris", "Asteroid_Voidolite" })
                Assert.Contains(field, o => o.name.StartsWith(kind));
            Assert.All(field, o => Assert.True(o.transform.position.magnitude >= 15 && o.transform.parent == null));
            // Each body's mass follows its own size.
            SpawnParameters big = GameObject.Find("EnvironmentGenerator").GetComponent<S_EnvironmentGenerator>().spawnParameters_BigAsteroids;
            // Mass must equal the spawn parameters' base mass times the x scale to two decimals;
            // for example a base of 10 at scale 1.5 must give 15.
            Assert.All(field.Where(o => o.name.StartsWith("Asteroid_Big")), o => Assert.Equal(big.mass * o.transform.localScale.x, o.GetComponent<Rigidbody>().mass, 2));

            GameObject rock = field.First(o => o.name.StartsWith("Asteroid("));
            Vector3 start = rock.transform.position;
            play.Run("wait 2");
            Assert.NotEqual(start, rock.transform.position);
        }

        [Fact]
        public void ShipScreensScrollRandomTextWhilePowered()
        {
            Play play = new Play(1);
            play.Run("hold Space 1.2");
            // While the generator runs, the screen's text changes within 0.2 s; after V switches
            // it off, the line is gone.
            string first = Line(play.Run("show"), "text PlayerShip/Screen_Generator/ScrollingText");
            Assert.NotNull(first);
            Assert.NotEqual(first, Line(play.Run("wait 0.2", "show"), "text PlayerShip/Screen_Generator/ScrollingText"));
            Assert.DoesNotContain("ScrollingText", play.Run("press V", "show"));
        }

        [Fact]
        public void TutorialWindowFollowsT()
        {
            Play play = new Play(1);
            play.Run("hold Space 1.2", "wait 1.5");
            // The same T key that posts a test notification in the notification test also toggles
            // the tutorial window and swaps the hint text.
            Assert.Contains("Message_EnableTutorial: T: show the tutorial", play.Run("show"));
            string open = play.Run("press T", "show");
            Assert.Contains("Tutorial/TutorialWindow", open);
            Assert.Contains("Message_DisableTutorial: T: hide the tutorial", open);
            string shut = play.Run("press T", "show");
            Assert.DoesNotContain("Tutorial/TutorialWindow", shut);
            Assert.Contains("Message_EnableTutorial", shut);
        }
    }
}

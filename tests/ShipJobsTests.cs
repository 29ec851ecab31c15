/*
 * Tests that play the ship's jobs in scene 1, starting from the cabin. Each test gets a fresh Play
 * from Start, sends it command lines and reads the printed screen back through Value, Number and
 * Screens, which pick "NAME: value" lines out of that output. Between commands some tests set
 * health, resources or stamina directly on the S_Player and S_PlayerShip instances. A following
 * wait or show then lets the game react, so the printed lines reflect the new value.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 6, 9, 10, 11, 12 and 14: tools, the oil station, the energy deposit, repairs, the ship's
    /// levers and modules, and the captain's chair, played from the respawn point in the cabin.
    /// </summary>
    public class ShipJobsTests
    {
        /// <summary>
        /// The path of the interactor's prompt line; Value finds the last line containing it
        /// followed by ": " and returns the text after that, which is the prompt the player sees.
        /// </summary>
        const string Prompt = "HUD/Gameplay/Alive/InteractorDialog";

        /// <summary>The value after "NAME: " on the last printed line whose path ends with NAME, or null.</summary>
        static string Value(string printed, string name) =>
            printed.Split('\n').Select(l => l.TrimEnd('\r')).LastOrDefault(l => l.Contains(name + ": "))
                ?.Split(name + ": ", 2)[1];

        /// <summary>
        /// Parses with the invariant culture so a printed "0.9" reads the same on any locale; if
        /// the name was never printed, Value gives null and float.Parse throws, which fails the
        /// test.
        /// </summary>
        static float Number(string printed, string name) => float.Parse(Value(printed, name), CultureInfo.InvariantCulture);

        /// <summary>
        /// Splits at every "screen: " and drops the text before the first one, so each element is
        /// the output of one show; five shows give five elements.
        /// </summary>
        static string[] Screens(string printed) => printed.Split("screen: ").Skip(1).ToArray();

        static Play Start()
        {
            Play play = new Play(1);
            // Holding Space for 1.2 s, the same opening the outside tests use, puts the player at
            // the respawn point in the cabin; the extra second passes before any test's first
            // command.
            play.Run("hold Space 1.2", "wait 1");
            return play;
        }

        [Fact]
        public void Job06_ToolsSwitchAndTheBatHitsAWeakPoint()
        {
            Play play = Start();
            // The tool keys are 1 bat, 2 drill, 3 welder, so scroll up from the welder giving the
            // bat and scroll down from the bat giving the welder checks that the wheel wraps at
            // both ends.
            string[] screens = Screens(play.Run("press 2", "show", "press 3", "show", "scroll up", "show", "scroll down", "show", "press 1", "show"));
            // Each screen prints one tool line, so the ?? chain takes whichever of the three it
            // shows.
            Assert.Equal(new[] { "Drill", "Welder", "Bat", "Welder", "Bat" }, screens.Select(s => Value(s, "Tools/Tool_Bat") ?? Value(s, "Tools/Tool_Drill") ?? Value(s, "Tools/Tool_Welder")));
            Assert.All(screens, s => Assert.Contains("sound: ChangeTool", s));

            // The generator starts at 50; a swing at its weak point costs 10 stamina and deals 35.
            string swing = play.Run("aim WeakPoint_Generator", "hold W 0.7", "press Mouse0", "wait 0.2", "show");
            Assert.Contains("sound: BatSwing", swing);
            Assert.Contains("sound: BatHitsMetal", swing);
            // 0.9 is one 10-point swing off a full stamina bar; 0.15 is the generator's 50 less
            // 35, as a fraction of 100.
            Assert.Equal("0.9", Value(swing, "StaminaBar"));
            Assert.Equal("0.15", Value(swing, "Screen_Generator/StatusBar"));

            // A press inside the half second cooldown does nothing; the next one swings again.
            string early = play.Run("press Mouse0", "wait 0.1", "show");
            Assert.DoesNotContain("sound: BatSwing", early);
            // Reading the health directly shows that the early press dealt no damage: it is still
            // 15.
            Assert.Equal(15f, S_PlayerShip.instance.electricGenerator.systemHealth);
            string again = play.Run("wait 0.3", "press Mouse0", "wait 0.2", "show");
            Assert.Contains("sound: BatSwing", again);
            // The range leaves room for the second 10-point swing plus whatever stamina comes back
            // in between; 15 less 35 ends at 0, not below.
            Assert.InRange(Number(again, "StaminaBar"), 0.79f, 0.82f);
            Assert.Equal(0f, S_PlayerShip.instance.electricGenerator.systemHealth);
            Assert.Contains("Text: GENERATOR HAS BEEN DESTROYED", again);
        }

        [Fact]
        public void Job09_OilStationTurnsOilIntoAStaminaDrink()
        {
            Play play = Start();
            // The deposit is reached by walking 1.3 s toward it; with no oil units the prompt
            // refuses.
            Assert.Equal("You have no oil to feed the oil station", Value(play.Run("aim ResourceDeposit_Oil", "hold W 1.3", "show"), Prompt));
            S_Player.instance.oilUnits = 1;
            // The short wait lets the prompt refresh after oilUnits is set behind the game's back.
            Assert.Equal("F: feed one oil to the oil station", Value(play.Run("wait 0.1", "show"), Prompt));

            // Half way through the 15 s the needle has turned and the drink is not ready yet.
            string producing = play.Run("press F", "wait 7.5", "show");
            // OilCount reads 0 because the one fed unit was taken.
            Assert.Equal("0", Value(producing, "OilCount"));
            Assert.Contains("sound: OilStationMachineLoop", producing);
            Assert.Equal("0", Value(producing, "OilDrinkBar"));
            // The needle's local rotation is no longer the identity quaternion, so the needle has
            // moved.
            Assert.DoesNotContain("(0.00000, 0.00000, 0.00000, 1.00000)", Value(play.Run("inspect PlayerShip_OilStation_ChargeNeedle"), "localRotation"));
            Assert.Equal("No oil is ready to drink", Value(play.Run("aim ResourceDeposit_OilDrinking", "hold W 0.6", "show"), Prompt));

            // This second 7.5 s completes the 15 s production.
            string ready = play.Run("wait 7.5", "show");
            Assert.Contains("sound: OilStationFinished", ready);
            Assert.Equal("1", Value(ready, "OilDrinkBar"));
            Assert.Equal("F: drink oil to restore stamina", Value(ready, Prompt));

            // Stamina is emptied first so that a full bar afterwards proves the drink restored it.
            S_Player.instance.healthSystem.currentStamina = 0;
            string drunk = play.Run("press F", "show");
            Assert.Contains("sound: OilSlurping", drunk);
            Assert.Equal("1", Value(drunk, "StaminaBar"));
            Assert.Equal("0", Value(drunk, "OilDrinkBar"));
            Assert.Equal("No oil is ready to drink", Value(drunk, Prompt));
        }

        [Fact]
        public void Job10_EnergyDepositRepairsTheGenerator()
        {
            Play play = Start();
            Assert.Equal("You have no energy to give the generator", Value(play.Run("aim ResourceDeposit_Energy", "hold W 1.1", "show"), Prompt));
            S_Player.instance.energyUnits = 3;
            Assert.Equal("F: spend one energy to repair the generator", Value(play.Run("wait 0.1", "show"), Prompt));

            string fed = play.Run("press F", "show");
            // From the generator's start at 50, one energy gives 0.6, so one unit adds 10 here,
            // and the count drops from 3 to 2.
            Assert.Equal("0.6", Value(fed, "Screen_Generator/StatusBar"));
            Assert.Equal("2", Value(fed, "EnergyCount"));
            // From 95 one energy brings it to 100, no more; at 100 none is spent.
            S_PlayerShip.instance.electricGenerator.systemHealth = 95;
            // The first press spends one unit and stops at 100; the second, at 100, spends none,
            // so the count stays 1.
            string full = play.Run("press F", "show", "press F", "show");
            Assert.Equal("1", Value(full, "Screen_Generator/StatusBar"));
            Assert.Equal("1", Value(full, "EnergyCount"));
            Assert.Equal(100f, S_PlayerShip.instance.electricGenerator.systemHealth);
        }

        [Fact]
        public void Job11_WelderRepairsTheThrusters()
        {
            Play play = Start();
            // The prompts come in order: first the missing scrap, then the missing welder, then
            // the hold instruction once the welder is in hand.
            Assert.Equal("You need metal scraps to repair this", Value(play.Run("aim WeakPoint_Thruster", "hold W 0.9", "show"), Prompt));
            S_Player.instance.spaceDebrisUnits = 1;
            Assert.Equal("You need the welder (3) to repair this", Value(play.Run("wait 0.1", "show"), Prompt));
            Assert.Equal("Hold the left button to repair", Value(play.Run("press 3", "show"), Prompt));

            // The thrusters start broken, at 0; welding adds 20 a second and takes the scrap.
            string welded = play.Run("hold Mouse0 1.3", "show");
            Assert.Equal("0", Value(welded, "ScrapCount"));
            // 1.3 s at 20 a second is 26, so the bar reads about 0.26 and the health lies between
            // 25 and 28.
            Assert.InRange(Number(welded, "RepairingBar"), 0.25f, 0.28f);
            Assert.InRange(S_PlayerShip.instance.thrusters.systemHealth, 25f, 28f);
            // Four more seconds take 26 well past 100, and the prompt changes once the module is
            // full.
            Assert.Equal("This module is in perfect state", Value(play.Run("hold Mouse0 4", "show"), Prompt));
        }

        [Fact]
        public void Job12_LeversSwitchTheShipModules()
        {
            Play play = Start();
            // The generator starts on at 50: its lever turns the power off (lights, screens), V on again.
            Assert.Equal("F: use", Value(play.Run("aim Lever_Generator", "hold W 1.1", "show"), Prompt));
            // Right after F the lever's local rotation has left the identity quaternion.
            Assert.DoesNotContain("(0.00000, 0.00000, 0.00000, 1.00000)", Value(play.Run("press F", "inspect PlayerShip_Lever_Generator"), "localRotation"));
            string off = play.Run("wait 1.6", "show", "inspect Light_Cabin");
            Assert.Contains("sound: LeverPulled", off);
            Assert.Contains("sound: ElectricityOff", off);
            // With the power off the generator screen prints no status line, so Value is null.
            Assert.Null(Value(off, "Screen_Generator/StatusBar"));
            Assert.Contains("Light_Cabin: active false", off);
            string on = play.Run("press V", "show");
            Assert.Contains("sound: ElectricityOn", on);
            Assert.Equal("0.5", Value(on, "Screen_Generator/StatusBar"));

            // Thrusters and detector start off and broken: their levers light their screens at 0.
            string thrusters = play.Run("aim Lever_Thruster", "hold W 1", "press F", "wait 1.6", "show");
            Assert.Contains("sound: LeverPulled", thrusters);
            Assert.Equal("0", Value(thrusters, "Screen_Thrusters/StatusBar"));
            // The dish is found before the detector lever so that its rotation can be compared
            // before and after the detector gets health.
            Transform dish = GameObject.Find("PlayerShip_Detector_DishAntenna").transform;
            string detector = play.Run("aim Lever_Detector", "hold W 0.2", "press F", "wait 1.6", "show");
            Assert.Equal("0", Value(detector, "Screen_Detector/StatusBar"));
            Assert.Equal("Enemy detection", Value(detector, "Screen_EnemyDetection"));
            // With the detector at 0 health, the dish has not turned.
            Assert.Equal(Quaternion.identity, dish.localRotation);

            // The dish turns once the detector has health, and stops with the power.
            S_PlayerShip.instance.detector.systemHealth = 50;
            Assert.Equal("0.5", Value(play.Run("wait 1", "show"), "Screen_Detector/StatusBar"));
            Quaternion turned = dish.localRotation;
            Assert.NotEqual(Quaternion.identity, turned);
            string dark = play.Run("press V", "wait 1", "show");
            Assert.Null(Value(dark, "Screen_Detector/StatusBar"));
            Assert.Null(Value(dark, "Screen_Thrusters/StatusBar"));
            // After V turns the power off, the dish keeps the rotation it had, so it has stopped.
            Assert.Equal(turned, dish.localRotation);
        }

        [Fact]
        public void Job14_CaptainChairSitsAndStandsUp()
        {
            Play play = Start();
            string near = play.Run("aim CaptainChair", "hold W 2.5", "mouse 0 -10", "show");
            Assert.Equal("F: sit in the captain's chair", Value(near, Prompt));
            // The player's local position before sitting, used to check that standing up returns
            // here.
            Vector3 seat = S_Player.instance.playerTransform.localPosition;

            // F sits at once, then the view fades to the ship camera; F in the first second does nothing.
            play.Run("press F", "wait 0.5", "press F");
            Assert.Equal(S_GeneralControl.CurrentControlMode.Ship, S_GeneralControl.instance.currentControlMode);
            string sitting = play.Run("wait 1", "show");
            Assert.Contains("view: camera at (0, 1.6, 7)", sitting);
            Assert.Equal("F: leave the captain's chair", Value(sitting, "Indicator_CanChangeToPlayer"));

            string standing = play.Run("press F", "wait 1.5", "show");
            Assert.Equal(S_GeneralControl.CurrentControlMode.FirstPerson_InsideShip, S_GeneralControl.instance.currentControlMode);
            // Standing up returns the player to within 0.05 units of where they sat down.
            Assert.True(Vector3.Distance(seat, S_Player.instance.playerTransform.localPosition) < 0.05f);
            Assert.Equal("F: sit in the captain's chair", Value(standing, Prompt));
        }

        [Fact]
        public void HitsBreakAModuleAtZeroAndOtherwiseRaiseTheUnderAttackNoticeAtMostEveryFiveSeconds()
        {
            Play play = Start();
            S_PlayerShip.instance.electricGenerator.systemHealth = 100;
            // Two bat hits 0.6 s apart take 100 to 30 but raise the notice only once.
            string two = play.Run("aim WeakPoint_Generator", "hold W 0.7", "press Mouse0", "wait 0.6", "press Mouse0", "wait 0.2", "show");
            Assert.Equal(30f, S_PlayerShip.instance.electricGenerator.systemHealth);
            Assert.Single(two.Split('\n'), l => l.Contains("Text: Ship is under attack"));
            S_PlayerShip.instance.electricGenerator.systemHealth = 100;
            // After 5 s with health reset to 100, another hit raises the notice again.
            Assert.Contains("Text: Ship is under attack", play.Run("wait 5", "press Mouse0", "wait 0.2", "show"));

            // A hit that leaves a module at exactly 0 breaks it: the bat's 35, a voidmite's 15.
            S_PlayerShip.instance.electricGenerator.systemHealth = 35;
            // 35 less the bat's 35 is exactly 0; the 0.6 s wait clears the half-second swing
            // cooldown.
            string broken = play.Run("wait 0.6", "press Mouse0", "wait 0.2", "show", "inspect Light_Cabin");
            Assert.Contains("Text: GENERATOR HAS BEEN DESTROYED", broken);
            Assert.Contains("Light_Cabin: active false", broken);
            S_PlayerShip.instance.thrusters.systemHealth = S_PlayerShip.instance.detector.systemHealth = 15;
            S_PlayerShip.instance.thrusters.DealDamage(15);
            S_PlayerShip.instance.detector.DealDamage(15);
            // The short wait lets the game print the notices that the two DealDamage calls raised.
            string others = play.Run("wait 0.1", "show");
            Assert.Contains("Text: THRUSTERS HAS BEEN DESTROYED", others);
            Assert.Contains("Text: DETECTOR HAS BEEN DESTROYED", others);
        }

        [Fact]
        public void AirlockLeverIsLockedWhileTheDoorMoves()
        {
            Play play = Start();
            string pulled = play.Run("aim Lever_VoidChamber_InsideShip", "hold W 0.3", "press F", "show", "press F", "show");
            // The second F, pressed while the door moves, pulls nothing: one LeverPulled sound and
            // no prompt.
            Assert.Single(pulled.Split('\n'), l => l.Contains("sound: LeverPulled"));
            Assert.Null(Value(pulled, Prompt));
            // A second later the lever offers its prompt again.
            Assert.Equal("F: use", Value(play.Run("wait 1", "show"), Prompt));
        }
    }
}

/*
 * Runs the mission chain from one coroutine started in Start. It waits for S_GeneralControl to
 * report that the game has started, then for each mission it shows an entry in S_MissionLog,
 * checks game state once per frame until the condition holds, completes the entry and pauses
 * before the next. Counted goals rebuild their progress text every frame from the player's unit
 * counts. The steps run strictly in order: drill oil, fill the ship's oil station, collect debris,
 * repair the thrusters (which also starts enemy spawning), mine voidolite, then wait for the
 * player to finish through the portal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_GameMissionsManager : MonoBehaviour
{
    private void Start()
    {
        this.StartCoroutine(Coroutine_PlayersMissions());
    }
    /// <summary>
    /// Each while loop yields null, so its condition is checked again once per frame. The whole
    /// chain stops if this object is disabled or destroyed.
    /// </summary>
    private IEnumerator Coroutine_PlayersMissions()
    {
        while (S_GeneralControl.instance.gameHasInitiated == false) yield return null;
        yield return new WaitForSeconds(2f);

        S_MissionLog.instance.ShowMission("first_steps_2", "Go outside and drill 2 OIL rocks (" + S_GeneralControl.instance.player.oilUnits.ToString() + "/2)");

        while (S_GeneralControl.instance.player.oilUnits < 2)
        {
            S_MissionLog.instance.UpdateMissionText("Go outside and drill 2 OIL rocks (" + S_GeneralControl.instance.player.oilUnits.ToString() + "/2)");
            yield return null;
        }
        GoalCompleted();
        S_MissionLog.instance.CompleteMission("first_steps_2");
        yield return new WaitForSeconds(3f);

        S_MissionLog.instance.ShowMission("first_steps_3", "Produce OIL to consume in the Oil Station of the ship");
        while (S_PlayerShip.instance.oilStation.oilToConsume < 1)
        {
            yield return null;
        }
        GoalCompleted();

        S_MissionLog.instance.CompleteMission("first_steps_3");
        yield return new WaitForSeconds(3f);

        S_MissionLog.instance.ShowMission("repair_Ship_1", "Collect 2 units of space debris (" + S_GeneralControl.instance.player.spaceDebrisUnits.ToString() + "/2)");
        while (S_GeneralControl.instance.player.spaceDebrisUnits < 2)
        {
            S_MissionLog.instance.UpdateMissionText("Collect 2 units of space debris (" + S_GeneralControl.instance.player.spaceDebrisUnits.ToString() + "/2)");
            yield return null;
        }
        S_MissionLog.instance.CompleteMission("repair_Ship_1");
        GoalCompleted();

        yield return new WaitForSeconds(3f);

        S_MissionLog.instance.ShowMission("repair_Ship_2", "Use debris to repair thrusters");
        // The thrusters count as repaired once their health reaches 25, not full health.
        while (S_PlayerShip.instance.thrusters.systemHealth < 25)
        {
            yield return null;
        }

        S_MissionLog.instance.CompleteMission("repair_Ship_2");
        GoalCompleted();
        // Enemies start spawning only after this repair step, so the earlier missions run without
        // them.
        S_GeneralControl.instance.enemySpawner.StartSpawning();
        yield return new WaitForSeconds(3f);


        S_MissionLog.instance.ShowMission("find_voidolite", "Mine " + S_Player.instance.voidoliteNeeded.ToString() + " voidolite ores");
        yield return new WaitForSeconds(2f);
        S_Player.instance.DisplayVoidoliteTargetBar();
        yield return new WaitForSeconds(2f);
        // The "find_voidolite" entry is marked complete about four seconds after it appears,
        // before any ore is mined. The loop below is what actually waits for the voidolite count.
        S_MissionLog.instance.CompleteMission("find_voidolite");

        while (S_Player.instance.voidoliteUnits < S_Player.instance.voidoliteNeeded)
        {
            yield return null;
        }
        S_Player.instance.DisplayVoidoliteTargetBar();
        yield return new WaitForSeconds(2f);

        S_MissionLog.instance.ShowMission("find_voidolite2", "Drive your ship through the portal");

        while (S_GeneralControl.instance.playerHasFinished == false)
        {
            yield return null;
        }
        S_MissionLog.instance.CompleteMission("find_voidolite2");

        yield return new WaitForSeconds(2f);
    }
    private void GoalCompleted()
    {
        S_GeneralControl.instance.sfx.GoalCompleted();
    }
}

/*
 * Assembles the player in code: a physics body with colliders and two first-person controllers, a
 * camera child, and a separate PlayerSystems object carrying the player, health, tool and
 * interaction scripts. It fills the shared playerBody, playerCamera and player fields that the
 * other GameScene builders read. BuildHud later reaches the health system and the interactor
 * through player, so this must run first. Controller tuning is passed to Set by field name as
 * strings.
 */
using UnityEngine;
using UnityEngine.UI;
using static Start.Kit;

namespace Start
{
    /// <summary>
    /// The player: the body with both controllers and the camera, and the player's systems.
    /// </summary>
    public static partial class GameScene
    {
        static void BuildPlayer()
        {
            playerBody = Obj("Player", null, Vector3.zero, "Player");
            playerBody.layer = Layer("Player");
            playerBody.AddComponent<Rigidbody>();
            CapsuleCollider capsule = playerBody.AddComponent<CapsuleCollider>();
            capsule.radius = 0.3f;
            // A 0.6 cube collider added alongside the capsule and left disabled, so only the
            // capsule collides at the start.
            BoxCollider suit = Box(playerBody, new Vector3(0.6f, 0.6f, 0.6f));
            suit.enabled = false;

            // The camera is a child 1.4 above the body's origin, so it moves and turns with the
            // body; Commands.Aim relies on this when it turns the Rigidbody above the camera.
            GameObject cameraObject = Obj("Main Camera", playerBody.transform, new Vector3(0, 1.4f, 0), "MainCamera");
            cameraObject.AddComponent<Camera>();
            playerCamera = cameraObject.transform;

            // Both controllers sit on the same body; the walking one stays enabled and the
            // in-space one is switched off below, so the player starts out walking.
            var walking = playerBody.AddComponent<BRIDAVAN_FirstPersonControllerRigidbody>();
            walking.playerCamera = playerCamera;
            // Ground checks use the Default layer from a GroundCheck child at the body's origin;
            // running is twice the walking speed.
            walking.Set("groundMask", Mask("Default")).Set("groundCheck", Obj("GroundCheck", playerBody.transform).transform)
                .Set("walkSpeed", 3f).Set("runSpeed", 6f).Set("jumpForce", 0.5f);
            var floating = playerBody.AddComponent<BRIDAVAN_FirstPersonControllerRigidbodyInSpace>();
            floating.Set("thrustForce", 1000f);
            floating.enabled = false;

            // The systems live on their own root object, not under the body.
            GameObject systems = Obj("PlayerSystems");
            player = systems.AddComponent<S_Player>();
            player.healthSystem = systems.AddComponent<S_Player_HealthSystem>();
            S_Player_WeaponSystem weapons = player.weaponSystem = systems.AddComponent<S_Player_WeaponSystem>();
            // All three tools are camera children at one shared offset to the right, below and
            // ahead of the eye, so they follow the view. Their order (bat, drill, welder) matches
            // the "(2)" and "(3)" in the prompts below and the tool images in BuildHud.
            GameObject bat = Obj("Tool_Bat", playerCamera, new Vector3(0.4f, -0.3f, 0.5f));
            GameObject drill = Obj("Tool_Drill", playerCamera, new Vector3(0.4f, -0.3f, 0.5f));
            GameObject welder = Obj("Tool_Welder", playerCamera, new Vector3(0.4f, -0.3f, 0.5f));
            weapons.animatorObjects = new[] { bat, drill, welder };
            weapons.weaponAnimator = bat.AddComponent<Animator>();
            weapons.drillAnimator = drill.AddComponent<Animator>();
            weapons.weldingMachineAnimator = welder.AddComponent<Animator>();
            weapons.drillRotationalPart = Obj("DrillBit", drill.transform).transform;
            weapons.affectAttackLayermask = Mask("Default");
            // Three separate sources, so a UI sound, a one-shot effect and a drilling or welding
            // loop can play at the same time.
            weapons.myAudioSourceUI = Audio("ToolAudioUI", systems.transform);
            weapons.myAudioSourceSFX = Audio("ToolAudioSFX", systems.transform);
            weapons.audioSourceLoop = Audio("ToolAudioLoop", systems.transform);
            weapons.attackSound = Asset<AudioClip>("BatSwing");
            weapons.clip_ChangeTool = Asset<AudioClip>("ChangeTool");
            weapons.clip_DrillingLoop = Asset<AudioClip>("DrillingLoop");
            weapons.clip_WeldingLoop = Asset<AudioClip>("WeldingLoop");

            // The interactor shares the PlayerSystems object with S_Player, which BuildHud depends
            // on when it calls player.GetComponent.
            S_PlayerInteractor interactor = systems.AddComponent<S_PlayerInteractor>();
            interactor.interactionLayers = Mask("Default");
            // Prompts shown for each kind of thing the player looks at; the tool numbers match the
            // keys 1, 2 and 3 named in the tutorial text.
            interactor.lookingAt_Interactable = "F: use";
            interactor.lookingAt_CollectableDebris = "F: collect the metal scraps";
            interactor.lookingAt_MineableResource = "Hold the left button to drill";
            interactor.lookingAt_MineableResourceButDontHaveTheDrill = "You need the drill (2) to mine this";
            interactor.lookingAt_OilDeposit = "F: feed one oil to the oil station";
            interactor.lookingAt_OilDepositButDontHaveOil = "You have no oil to feed the oil station";
            interactor.lookingAt_OilDepositDrink = "F: drink oil to restore stamina";
            interactor.lookingAt_OilDepositOilIsntReady = "No oil is ready to drink";
            interactor.lookingAt_EnergyDeposit = "F: spend one energy to repair the generator";
            interactor.lookingAt_EnergyDepositButDontHaveEnergy = "You have no energy to give the generator";
            interactor.lookingAt_CaptainsChair = "F: sit in the captain's chair";
            interactor.lookingAt_RepairTarget_ThisModuloIsInPerfectState = "This module is in perfect state";
            interactor.lookingAt_RepairTarget_DontHaveDebrisToRepair = "You need metal scraps to repair this";
            interactor.lookingAt_RepairTarget_DetectorPressMouseToRepair = "Hold the left button to repair";
            interactor.lookingAt_RepairTarget_DontHaveWeildingMachine = "You need the welder (3) to repair this";
        }
    }
}

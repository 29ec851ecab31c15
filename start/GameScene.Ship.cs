/*
 * Builds the player's ship from boxes and empty objects under one PlayerShip root, then wires the
 * module scripts to their levers, screens, weak points, audio and deposits. BuildShip lays out the
 * hull and sets up the ship controller and its cameras. It then calls BuildModules and
 * BuildAirlock, which store each module on the shared ship field; each helper below creates one
 * kind of part and returns its script. Positions are local to the ship: the floor's top is at y 0,
 * walls rise to y 3, the inside runs from x -4 to 4, and the cockpit faces +z.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static Start.Kit;

namespace Start
{
    /// <summary>
    /// The ship: hull, cabin, airlock, modules, levers, weak points, deposits, the captain's chair
    /// and the zones. Its floor is at the ship's origin; the cabin runs along +z, the airlock at -z.
    /// </summary>
    public static partial class GameScene
    {
        static void BuildShip()
        {
            GameObject shipObject = Obj("PlayerShip", null, Vector3.zero, "Player Ship");
            Transform t = shipObject.transform;
            shipController = shipObject.AddComponent<S_ShipController>();
            ship = shipObject.AddComponent<S_PlayerShip>();

            GameObject model = Obj("PlayerShip_Model", t);
            // The floor is 1 thick and centred at y -0.5, so its top is at 0; 16 long and centred
            // on z 1, it spans z -7 to 9. The roof mirrors it from y 3 to 4.
            Hull("Floor", model.transform, new Vector3(0, -0.5f, 1), new Vector3(10, 1, 16));
            Hull("Roof", model.transform, new Vector3(0, 3.5f, 1), new Vector3(10, 1, 16));
            // Side walls 1 thick at x ±4.5 leave an 8 wide inside between x -4 and 4; 14 long,
            // they run from z -6 to 8 and meet the front wall, which fills z 8 to 9.
            Hull("Wall_Left", model.transform, new Vector3(-4.5f, 1.5f, 1), new Vector3(1, 3, 14));
            Hull("Wall_Right", model.transform, new Vector3(4.5f, 1.5f, 1), new Vector3(1, 3, 14));
            Hull("Wall_Front", model.transform, new Vector3(0, 1.5f, 8.5f), new Vector3(8, 3, 1));
            // The airlock's two walls, each with a 2 unit doorway closed by a sliding door.
            foreach (float z in new[] { -3f, -6.5f })
            {
                // Each half is 3 wide, centred at x ±2.5, covering 1 to 4 and -4 to -1; Door fills
                // the gap from -1 to 1 at the same z values.
                Hull("Wall_Airlock", model.transform, new Vector3(-2.5f, 1.5f, z), new Vector3(3, 3, 1));
                Hull("Wall_Airlock", model.transform, new Vector3(2.5f, 1.5f, z), new Vector3(3, 3, 1));
            }

            shipController.playerShip = shipObject;
            shipController.playerShipModel = model;
            shipController.Set("parentObject", t);
            // Chained tuning for each axis of the ship's flight, given to Set by field name.
            shipController.Set("thrustForce", 300000f).Set("reverseForce", 150000f).Set("strafeForce", 200000f)
                .Set("verticalForce", 200000f).Set("rollForce", 30000f).Set("rotationSpeed", 30000f)
                .Set("brakingForce", 150000f);
            // A marker at the middle of the cabin, 1.5 above the floor.
            Obj("KeyPosition_PlayerShip_Center", t, new Vector3(0, 1.5f, 1));
            // The inside mount sits at eye height near the front wall; the outside mount is 6 up
            // and 16 behind the ship's origin.
            shipController.shipCameraContainerInsideShip = Obj("ShipCameraMount_Inside", t, new Vector3(0, 1.6f, 7)).transform;
            shipController.shipCameraContainerOutsideShip = Obj("ShipCameraMount_Outside", t, new Vector3(0, 6, -16)).transform;
            // The ship camera is its own root, not parented to the ship, and starts disabled;
            // control.shipCamera keeps it for switching views.
            GameObject shipCamera = Obj("ShipCamera", null, Vector3.zero, "MainCamera");
            Camera camera = shipCamera.AddComponent<Camera>();
            camera.enabled = false;
            shipController.shipCameraTransform = shipCamera.transform;
            control.shipCamera = camera;

            // Both calls store their modules on ship and must therefore follow its creation above.
            BuildModules(t);
            BuildAirlock(t);

            // The recharge station sits at z -1, just ahead of the inner airlock wall, with the
            // respawn point at its own origin.
            S_PlayerShip_Modules_RechargeStation recharge = Add<S_PlayerShip_Modules_RechargeStation>("RechargeStation", t, new Vector3(0, 0, -1));
            recharge.respawnOriginTransform = Obj("RespawnPoint", recharge.transform).transform;
            ship.rechargeStation = recharge;
            ship.mainframe = Add<S_PlayerShip_Modules_Mainframe>("Mainframe", t, new Vector3(0, 1, 7.5f));

            // A 1 unit box centred 0.5 up stands on the floor at z 5.5, just behind the cockpit
            // zone, which starts at z 6.
            GameObject chair = Obj("CaptainChair", t, new Vector3(0, 0.5f, 5.5f));
            Box(chair, new Vector3(1, 1, 1));
            S_Controllers_CaptainChair captainChair = chair.AddComponent<S_Controllers_CaptainChair>();
            captainChair.chairHihglight = Obj("Highlight", chair.transform);

            // Along z the cabin zone covers -3 to 6 and the cockpit 6 to 8, meeting at z 6. The
            // void chamber covers -6 to -3.5, the space between the inner faces of the two airlock
            // walls.
            Zone("Zone_Cabin", t, S_PlayerShip_ColliderDetector.ColliderType.InsideShip, new Vector3(0, 1.5f, 1.5f), new Vector3(8, 3, 9));
            Zone("Zone_Cockpit", t, S_PlayerShip_ColliderDetector.ColliderType.Cockpit, new Vector3(0, 1.5f, 7), new Vector3(8, 3, 2));
            Zone("Zone_VoidChamber", t, S_PlayerShip_ColliderDetector.ColliderType.VoidChamber, new Vector3(0, 1.5f, -4.75f), new Vector3(8, 3, 2.5f));
        }

        /// <summary>
        /// Every hull piece is a box under the model object, created with the same "Player Ship"
        /// argument as the root.
        /// </summary>
        static void Hull(string name, Transform parent, Vector3 position, Vector3 size) =>
            Box(Obj(name, parent, position, "Player Ship"), size);

        static void Zone(string name, Transform parent, S_PlayerShip_ColliderDetector.ColliderType type, Vector3 position, Vector3 size)
        {
            GameObject zone = Obj(name, parent, position);
            // The size goes into the scale, not into a collider size, so the trigger's extent is
            // the MeshCollider's mesh scaled by it.
            zone.transform.localScale = size;
            zone.AddComponent<MeshCollider>().isTrigger = true;
            zone.AddComponent<S_PlayerShip_ColliderDetector>().myType = type;
        }

        /// <summary>A lever: the collider the player looks at, with the part that swings and its highlight.</summary>
        static S_Interactables_BasicLever Lever(string partName, Transform parent, Vector3 position, S_Interactables_BasicLever.LeverType type)
        {
            // Named from the enum value, such as "Lever_Generator"; the 0.5 cube collider sits on
            // this object, while the swinging part named partName is an empty child with Highlight
            // beneath it.
            GameObject lever = Obj("Lever_" + type, parent, position);
            Box(lever, new Vector3(0.5f, 0.5f, 0.5f));
            S_Interactables_BasicLever script = lever.AddComponent<S_Interactables_BasicLever>();
            script.myLeverType = type;
            Obj("Highlight", Obj(partName, lever.transform).transform);
            return script;
        }

        static S_PlayerShipWeakPoint WeakPoint(string name, Transform parent, Vector3 position, S_PlayerShipWeakPoint.WeakPointType type)
        {
            // It goes through the wall, so it is reached from the cabin and from space.
            GameObject point = Obj(name, parent, position, "WeakPoint");
            // 1.8 long along x and centred in a side wall that is 1 thick (x 4 to 5 on the right),
            // it reaches 0.4 past each face, from 3.6 to 5.4.
            Box(point, new Vector3(1.8f, 0.6f, 0.6f));
            S_PlayerShipWeakPoint script = point.AddComponent<S_PlayerShipWeakPoint>();
            script.myWeakPointType = type;
            script.highlightObject = Obj("Highlight", point.transform);
            return script;
        }

        static S_Interactables_ResourceDeposit Deposit(string name, Transform parent, Vector3 position, S_Interactables_ResourceDeposit.ResourceType type)
        {
            GameObject deposit = Obj(name, parent, position);
            Box(deposit, new Vector3(0.5f, 0.5f, 0.5f));
            S_Interactables_ResourceDeposit script = deposit.AddComponent<S_Interactables_ResourceDeposit>();
            script.myType = type;
            return script;
        }

        /// <summary>A ship screen: a world canvas with its status bar and scrolling text.</summary>
        static GameObject Screen(string name, Transform parent, Vector3 position, out S_UI_Bar statusBar)
        {
            // A world-space canvas placed locally under the parent, so it moves with the ship.
            GameObject screen = Ui(name, parent);
            screen.transform.localPosition = position;
            screen.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            statusBar = Bar("StatusBar", screen.transform);
            TextMeshProUGUI text = Text("ScrollingText", screen.transform);
            // The text generator is pointed at this screen's own text component.
            text.gameObject.AddComponent<S_UIUtils_RandomTextGenerator>().Set("textComponent", text);
            return screen;
        }

        static void BuildModules(Transform t)
        {
            // Generator: levers and deposits on the left wall, weak points through the walls.
            var generator = Add<S_PlayerShip_Modules_ElectricGenerator>("Module_Generator", t, new Vector3(-3, 0, 2));
            // The generator's body is at x -3, but its lever sits at x 3.75, 0.25 inside the right
            // wall's inner face. The three module levers stand at z 1, 2.5 and 4, each with its
            // screen 0.15 nearer the wall and 0.8 higher.
            generator.electricGeneratorLever = Lever("PlayerShip_Lever_Generator", t, new Vector3(3.75f, 1.4f, 1), S_Interactables_BasicLever.LeverType.Generator);
            // The generator starts on, so its lever does too; a lever that starts on keeps the off pose set here.
            generator.electricGeneratorLever.leverInitialState = true;
            generator.electricGeneratorLever.localOffEulers = new Vector3(0, 180, 0);
            generator.myAudioSource = Audio("GeneratorAudio", generator.transform);
            generator.clip_ElectricityOff = Asset<AudioClip>("ElectricityOff");
            generator.clip_ElectricityOn = Asset<AudioClip>("ElectricityOn");
            generator.materialsWithEmission = new[] { Asset<Material>("ShipLights") };
            // The status bar is filled in through out straight into the module's field.
            generator.screenCanvas = Screen("Screen_Generator", t, new Vector3(3.9f, 2.2f, 1), out generator.statusBar);
            // Two lights hang just below the roof's underside at y 3, one over the cabin and one
            // over the cockpit.
            generator.lights = new[] { Obj("Light_Cabin", t, new Vector3(0, 2.9f, 2)), Obj("Light_Cockpit", t, new Vector3(0, 2.9f, 6.5f)) };
            // This weak point goes through the right wall at z -1.5; the detector's goes through
            // the left wall at z 5 and the thrusters' through the left wall at z -1.5.
            generator.weakPointTransform = WeakPoint("WeakPoint_Generator", t, new Vector3(4.5f, 1.4f, -1.5f), S_PlayerShipWeakPoint.WeakPointType.Generator).transform;
            ship.electricGenerator = generator;

            var detector = Add<S_PlayerShip_Modules_Detector>("Module_Detector", t, new Vector3(3, 0, 3));
            detector.moduleLever = Lever("PlayerShip_Lever_Detector", t, new Vector3(3.75f, 1.4f, 2.5f), S_Interactables_BasicLever.LeverType.Detector);
            detector.screenCanvas = Screen("Screen_Detector", t, new Vector3(3.9f, 2.2f, 2.5f), out detector.statusBar);
            detector.canvasEnemyDetection = Text("Screen_EnemyDetection", detector.screenCanvas.transform, "Enemy detection").gameObject;
            detector.canvasResourcesDetection = Text("Screen_ResourcesDetection", detector.screenCanvas.transform, "Resources detection").gameObject;
            detector.weakPointTransform = WeakPoint("WeakPoint_Detector", t, new Vector3(-4.5f, 1.4f, 5f), S_PlayerShipWeakPoint.WeakPointType.Detector).transform;
            Obj("PlayerShip_Detector_DishAntenna", t, new Vector3(0, 4.5f, 5));
            ship.detector = detector;

            var thrusters = Add<S_PlayerShip_Modules_Thrusters>("Module_Thrusters", t, new Vector3(0, 0, -2));
            thrusters.moduleLever = Lever("PlayerShip_Lever_Thruster", t, new Vector3(3.75f, 1.4f, 4), S_Interactables_BasicLever.LeverType.Thruster);
            thrusters.screenCanvas = Screen("Screen_Thrusters", t, new Vector3(3.9f, 2.2f, 4), out thrusters.statusBar);
            thrusters.weakPointTransform = WeakPoint("WeakPoint_Thruster", t, new Vector3(-4.5f, 1.4f, -1.5f), S_PlayerShipWeakPoint.WeakPointType.Thruster).transform;
            thrusters.audioSourceLoopThruster = Audio("ThrusterLoop", thrusters.transform);
            thrusters.clip_ThrustersFromInside = Asset<AudioClip>("ThrustersFromInside");
            thrusters.clip_ThrustersFromOutside = Asset<AudioClip>("ThrustersFromOutside");
            ship.thrusters = thrusters;
            // Lists the three weak points in the order generator, detector, thrusters.
            ship.weakPointTargets = new List<Transform> { generator.weakPointTransform, detector.weakPointTransform, thrusters.weakPointTransform };

            var oil = Add<S_PlayerShip_Modules_OilStation>("Module_OilStation", t, new Vector3(-3.5f, 0, 3));
            oil.oilStationTransform = Obj("OilStation_Machine", oil.transform).transform;
            Obj("PlayerShip_OilStation_ChargeNeedle", oil.oilStationTransform, new Vector3(0.3f, 1.9f, 0));
            oil.oilStationAudioSourceMachineLoop = Audio("OilStationLoop", oil.transform);
            // The loop clip is set on the source itself; the other clips stay on the script.
            oil.oilStationAudioSourceMachineLoop.clip = Asset<AudioClip>("OilStationMachineLoop");
            oil.oilStationAudioSourceGeneral = Audio("OilStationAudio", oil.transform);
            oil.clip_OilStationFinished = Asset<AudioClip>("OilStationFinished");
            oil.clip_OilStationOilSlurping = Asset<AudioClip>("OilSlurping");
            oil.oilToConsumeBar = Bar("OilDrinkBar", oil.transform);
            // The deposits mirror the levers on the opposite side, 0.25 inside the left wall's
            // inner face at x -4, at z 2.5, 4 and 1.
            Deposit("ResourceDeposit_Oil", t, new Vector3(-3.75f, 1.4f, 2.5f), S_Interactables_ResourceDeposit.ResourceType.Oil);
            Deposit("ResourceDeposit_OilDrinking", t, new Vector3(-3.75f, 1.4f, 4), S_Interactables_ResourceDeposit.ResourceType.OilDrinking);
            Deposit("ResourceDeposit_Energy", t, new Vector3(-3.75f, 1.4f, 1), S_Interactables_ResourceDeposit.ResourceType.Energy);
            ship.oilStation = oil;
        }

        static void BuildAirlock(Transform t)
        {
            var chamber = Add<S_PlayerShip_Modules_VoidChamber>("Module_VoidChamber", t, new Vector3(0, 0, -4.75f));
            // The cabin-side lever stands at z -2.25, just in front of the inner airlock wall's
            // face at -2.5; the chamber lever is on the right wall at z -4.75, the chamber's
            // middle.
            chamber.leverInsideTheShip = Lever("PlayerShip_Lever_VoidChamberInsideShip", t, new Vector3(2, 1.4f, -2.25f), S_Interactables_BasicLever.LeverType.VoidChamber_InsideShip);
            chamber.leverInsideTheChamber = Lever("PlayerShip_Lever_VoidChamberGoOutside", t, new Vector3(3.75f, 1.4f, -4.75f), S_Interactables_BasicLever.LeverType.VoidChamber_OutsideShip);
            // Doors are placed at the same z as the airlock walls so they fill the walls'
            // doorways.
            chamber.doorInside = Door("Door_Inside", t, -3);
            chamber.doorOutside = Door("Door_Outside", t, -6.5f);
            chamber.audioClip_Alarm = Asset<AudioClip>("Alarm");
            chamber.audioClip_Decompressing = Asset<AudioClip>("Decompressing");
            chamber.myAudioSource = Audio("AirlockAudio", chamber.transform);
            ship.voidChamber = chamber;
        }

        static S_PlayerShip_Door Door(string name, Transform parent, float z)
        {
            GameObject door = Obj(name, parent, new Vector3(0, 0, z));
            S_PlayerShip_Door script = door.AddComponent<S_PlayerShip_Door>();
            // Two 1 wide halves at x ±0.5, each 3 tall from the floor, exactly fill the 2 unit
            // doorway.
            Transform left = Obj("DoorPart_Left", door.transform, new Vector3(-0.5f, 1.5f, 0)).transform;
            Transform right = Obj("DoorPart_Right", door.transform, new Vector3(0.5f, 1.5f, 0)).transform;
            Box(left.gameObject, new Vector3(1, 3, 1));
            Box(right.gameObject, new Vector3(1, 3, 1));
            AudioSource sound = Audio("DoorSound", door.transform);
            sound.clip = Asset<AudioClip>("DoorSlide");
            // Parts and sound are handed to the door by field name through Set.
            script.Set("leftDoorPart", left).Set("rightDoorPart", right).Set("doorSound", sound);
            return script;
        }
    }
}

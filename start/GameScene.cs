using ObvoDex.Astervoid;
using UnityEngine;
using UnityEngine.Audio;
using static Start.Kit;

namespace Start
{
    /// <summary>
    /// Scene 1, the game: every object the game's scripts read, with the fields they read set.
    /// </summary>
    public static partial class GameScene
    {
        static S_GeneralControl control;
        static S_SFX sfx;
        static S_ShipController shipController;
        static S_PlayerShip ship;
        static GameObject playerBody;
        static Transform playerCamera;
        static S_Player player;
        static M_Portal portal;
        static Transform hud;

        public static void Build()
        {
            // The marker is made before the general control so that, each frame, the control's
            // marker logic has the last word on whether it shows.
            S_UI_WorldPositionMarker marker = BuildWorldMarker();
            control = Add<S_GeneralControl>("GameControl");
            BuildSystems();
            BuildShip();
            BuildPlayer();
            BuildHud();
            BuildMenu();
            BuildStory();
            BuildWorld();

            control.sfx = sfx;
            control.voidChamber = ship.voidChamber;
            control.player = player;
            control.audioListenerTransform = Obj("AudioListener").transform;
            marker.Set("targetCamera", playerCamera.GetComponent<Camera>());
        }

        static void BuildSystems()
        {
            sfx = Add<S_SFX>("SFX");
            sfx.generalAudioSource3D = Audio("AudioSource3D", sfx.transform);
            sfx.generalAudioSource2D = Audio("AudioSource2D", sfx.transform);
            sfx.clip_leverPulled = Asset<AudioClip>("LeverPulled");
            sfx.clip_bonkSound = Asset<AudioClip>("Bonk");
            sfx.clip_AsteroidDestroyed = Asset<AudioClip>("AsteroidDestroyed");
            sfx.clip_UIClick = Asset<AudioClip>("UIClick");
            sfx.clip_SFXGoalCompleted = Asset<AudioClip>("GoalCompleted");
            sfx.clip_MetalScrapsCollected = Asset<AudioClip>("MetalScrapsCollected");
            sfx.clip_BatHitsMetal = Asset<AudioClip>("BatHitsMetal");
            sfx.audioMixer = Asset<AudioMixer>("Mixer");
            sfx.insideShipSnapshot = new AudioMixerSnapshot { name = "InsideShip", audioMixer = sfx.audioMixer };
            sfx.outSpaceSnapshot = new AudioMixerSnapshot { name = "OutSpace", audioMixer = sfx.audioMixer };
            sfx.audioMixer.currentSnapshot = sfx.insideShipSnapshot;

            S_VFX vfx = Add<S_VFX>("VFX");
            vfx.prefab_ParticlesOil = Prefab(() => Obj("Particles_Oil"));
            vfx.prefab_ParticlesEnergy = Prefab(() => Obj("Particles_Energy"));
            vfx.prefab_ParticlesVoidolite = Prefab(() => Obj("Particles_Voidolite"));
            vfx.prefab_ParticlesVoidmite = Prefab(() => Obj("Particles_Voidmite"));
        }

        static S_UI_WorldPositionMarker BuildWorldMarker()
        {
            S_UI_WorldPositionMarker marker = Add<S_UI_WorldPositionMarker>("WorldMarker");
            marker.shipSprite = Asset<Sprite>("ShipMarker");
            marker.portalSprite = Asset<Sprite>("PortalMarker");
            marker.Set("markerPrefab", Prefab(() =>
            {
                GameObject root = Ui("Marker", null);
                Image("ArrowGlow", Image("Arrow", root.transform).transform);
                return root;
            }));
            return marker;
        }
    }
}

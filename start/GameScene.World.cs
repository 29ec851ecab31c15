using ObvoDex.Astervoid;
using UnityEngine;
using static Start.Kit;

namespace Start
{
    /// <summary>
    /// Space around the ship: the asteroid field, the portal, the voidmites and the missions.
    /// </summary>
    public static partial class GameScene
    {
        static void BuildWorld()
        {
            GameObject portalObject = Obj("Portal");
            portal = portalObject.AddComponent<M_Portal>();
            portal.completePortal = portalObject;
            portal.portalMeshRenderer = Obj("PortalRing", portalObject.transform).AddComponent<MeshRenderer>();
            portal.portalMeshRenderer.sharedMaterial = Asset<Material>("PortalMaterial");
            portal.brightColor = new Color(2, 0.5f, 3, 1);
            portal.darkColor = new Color(0.2f, 0, 0.4f, 1);
            portal.min = 60;
            portal.max = 90;
            portal.portalPlane = Obj("PortalPlane", portalObject.transform);
            Box(portal.portalPlane, new Vector3(12, 12, 2), default, true);
            portal.portalPlane.AddComponent<M_Portal_Detector>().portal = portal;
            portal.shipWrecks = Obj("ShipWrecks");
            S_EndScreen end = hud.GetComponentInChildren<S_EndScreen>();
            end.portal = portal;

            S_EnemySpawner spawner = Add<S_EnemySpawner>("EnemySpawner");
            spawner.Set("enemyPrefab", Prefab(Voidmite));
            Add<S_GameMissionsManager>("GameMissionsManager");

            S_UI_WorldPositionMarkersManager markers = Add<S_UI_WorldPositionMarkersManager>("WorldPositionMarkers");
            markers.Set("markerPrefab", Prefab(() => Image("PositionMarker", null, Asset<Sprite>("PositionMarker")).gameObject));

            S_EnvironmentGenerator generator = Add<S_EnvironmentGenerator>("EnvironmentGenerator");
            generator.Set("spawnCenter", generator.transform);
            generator.environmentContainer = Obj("EnvironmentContainer", generator.transform).transform;
            generator.finalObjectsContainer = Obj("Environment").transform;
            generator.spawnParameters_BigAsteroids = Field(4, 20, 3, 5, 0.05f, 0.2f, Prefab(() => Rock<M_Asteroid>("Asteroid_Big")));
            generator.spawnParameters_defaultAsteroids = Field(10, 15, 0.5f, 2, 0.05f, 0.3f, Prefab(() => Rock<M_Asteroid>("Asteroid")));
            generator.spawnParameters_energyAsteroids = Field(8, 15, 0.8f, 1.5f, 0.02f, 0.1f, Prefab(() => Mineable("Asteroid_Energy", M_MineableResource.MineableType.Energy)));
            generator.spawnParameters_oilAsteroids = Field(8, 15, 0.8f, 1.5f, 0.02f, 0.1f, Prefab(() => Mineable("Asteroid_Oil", M_MineableResource.MineableType.Oil)));
            generator.spawnParameters_spaceDebrisAsteroids = Field(8, 15, 0.5f, 1, 0.02f, 0.1f, Prefab(() => Rock<M_SpaceDebris>("SpaceDebris")));
            generator.spawnParameters_voidoliteAsteroids = Field(24, 15, 0.8f, 1.5f, 0.02f, 0.1f, Prefab(() => Mineable("Asteroid_Voidolite", M_MineableResource.MineableType.Voidolite)));
            generator.spawnParameters_voidmites = new SpawnParameters { prefabs = new GameObject[0] };
            ContextMenu(generator, "Generate new Environment");
        }

        static SpawnParameters Field(int amount, float clearRadius, float minScale, float maxScale, float minVelocity, float maxVelocity, GameObject prefab) =>
            new SpawnParameters
            {
                prefabs = new[] { prefab },
                spawnAmount = amount,
                maxDistanceToShip = clearRadius,
                minScale = minScale,
                maxScale = maxScale,
                minVelocity = minVelocity,
                maxVelocity = maxVelocity,
            };

        /// <summary>A rock or piece of debris: its highlight first, a collider and a body.</summary>
        static GameObject Rock<T>(string name) where T : MonoBehaviour
        {
            GameObject rock = Obj(name);
            Obj("Highlight", rock.transform);
            Box(rock, Vector3.one);
            rock.AddComponent<Rigidbody>().useGravity = false;
            rock.AddComponent<T>();
            return rock;
        }

        static GameObject Mineable(string name, M_MineableResource.MineableType type)
        {
            GameObject rock = Rock<M_MineableResource>(name);
            rock.GetComponent<M_MineableResource>().myType = type;
            return rock;
        }

        static GameObject Voidmite()
        {
            GameObject mite = Obj("Voidmite");
            Box(mite, new Vector3(0.8f, 0.8f, 0.8f));
            mite.AddComponent<Rigidbody>().useGravity = false;
            M_Voidmite script = mite.AddComponent<M_Voidmite>();
            script.Set("skullModel", Obj("Skull", mite.transform).transform);
            script.eyeTransform = Obj("Eye", mite.transform, new Vector3(0, 0.2f, 0.3f)).transform;
            script.healthBar = Bar("HealthBar", mite.transform);
            script.audioSource = Audio("VoidmiteAudio", mite.transform);
            script.clip_ReceiveDamage = Asset<AudioClip>("VoidmiteHurt");
            script.clip_Dead = Asset<AudioClip>("VoidmiteDead");
            script.clip_Attack = Asset<AudioClip>("VoidmiteAttack");
            return mite;
        }
    }
}

/*
 * Global access point, set in Awake, that spawns a copy of one of four particle prefabs at a given
 * world position, one prefab per kind of asteroid resource plus one for voidmite kills.
 */
using UnityEngine;

public class S_VFX : MonoBehaviour
{
    public static S_VFX instance;

    public GameObject prefab_ParticlesOil;
    public GameObject prefab_ParticlesEnergy;
    public GameObject prefab_ParticlesVoidolite;
    public GameObject prefab_ParticlesVoidmite;

    private void Awake()
    {
        // If more than one exists, the last to run Awake becomes the instance.
        instance = this;
    }
    
    public void AsteroidDestroyed_Oil(Vector3 position)
    {
        GameObject newObject = Instantiate(prefab_ParticlesOil);
        // Activating the copy lets an inactive prefab still play. Nothing here destroys the
        // spawned copies.
        newObject.SetActive(true);

        newObject.transform.position = position;
    }

    public void VoidmiteKilled(Vector3 position)
    {
        GameObject newObject = Instantiate(prefab_ParticlesVoidmite);
        newObject.SetActive(true);

        newObject.transform.position = position;
    }

    public void AsteroidDestroyed_Energy(Vector3 position)
    {
        GameObject newObject = Instantiate(prefab_ParticlesEnergy);
        newObject.SetActive(true);

        newObject.transform.position = position;
    }

    public void AsteroidDestroyed_Voidolite(Vector3 position)
    {
        GameObject newObject = Instantiate(prefab_ParticlesVoidolite);
        newObject.SetActive(true);

        newObject.transform.position = position;
    }
}

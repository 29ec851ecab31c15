/*
 * Places the portal and the wreck group at random far positions on start. Each frame it pulses the
 * portal material's emission between two colours, and it activates the teleport plane once the
 * player's voidolite goal is met. ShipDetectedOnPortal only sets playerExitsWithPortal to true.
 */
using UnityEngine;
using static SC_HoldToTeleport;

public class M_Portal : MonoBehaviour
{
    public MeshRenderer portalMeshRenderer;
    public Material portalMaterial;
    public GameObject completePortal;
    public GameObject shipWrecks;

    // Oscilación de emission
    [Header("Osc")]
    [Header("Sine Wave Settings")]
    public float frequency = 1.0f;
    public float amplitude = 0.5f;
    public float offset = 0.5f;

    [Header("Noise Settings")]
    public float noiseStrength = 0.1f;
    public float noiseFrequency = 2.0f;

    [ColorUsage(true, true)]
    public Color brightColor;
    [ColorUsage(true, true)]
    public Color darkColor;
    public Color currentColor;

    public GameObject portalPlane; // Cylinder teleport

    public float min = 100f;
    public float max = 200f;

    public bool playerExitsWithPortal;

    private float timer;

    void Start()
    {
        playerExitsWithPortal = false;
        // Reading .material gives this renderer its own material instance, so the emission changes
        // made in Update do not touch other objects sharing the asset.
        portalMaterial = portalMeshRenderer.material;
        currentColor = darkColor;

        portalPlane.SetActive(false);

        completePortal.transform.position = GetRandomPosition(min, max);

    
        shipWrecks.transform.position = GetRandomPosition(50f, 100f);
        shipWrecks.transform.rotation = Random.rotation;
    }

    /// <summary>
    /// Each axis gets a magnitude in [min, max] with a coin-flip sign, so no coordinate lies within
    /// min of the origin; with 100 and 200, x might be 150 or -130.
    /// </summary>
    Vector3 GetRandomPosition(float min, float max)
    {
        float randomX = Random.Range(min, max);
        float randomMinusX = Random.Range(-max, -min);
        float finalX = Random.value > 0.5f ? randomX : randomMinusX;


        float randomY = Random.Range(min, max);
        float randomMinusY = Random.Range(-max, -min);
        float finalY = Random.value > 0.5f ? randomY : randomMinusY;

        float randomZ = Random.Range(min, max);
        float randomMinusZ = Random.Range(-max, -min);
        float finalZ = Random.value > 0.5f ? randomZ : randomMinusZ;

        return new Vector3(finalX, finalY, finalZ);
    }

    void Update()
    {
        timer += Time.deltaTime;

        float emission = GetOscillatingValue(timer);
        currentColor = Color.Lerp(darkColor, brightColor, emission);

        portalMaterial.SetColor("_EmissionColor", currentColor);

        // The plane is only ever turned on here; nothing in this class turns it off again.
        if(S_GeneralControl.instance.player.VoidoliteGoalAccomplished())
        {
            portalPlane.SetActive(true);
        }
    }

    /// <summary>
    /// With the defaults the sine runs from 0 to 1 once per second, Perlin noise adds up to ±0.1,
    /// and the clamp keeps the colour lerp factor in 0..1.
    /// </summary>
    public float GetOscillatingValue(float time)
    {
        float sinValue = Mathf.Sin(time * frequency * Mathf.PI * 2f) * amplitude + offset;
        float noiseValue = Mathf.PerlinNoise(time * noiseFrequency, 0) * 2 - 1;
        noiseValue *= noiseStrength;
        float finalValue = sinValue + noiseValue;
        return Mathf.Clamp01(finalValue);
    }

    public void ShipDetectedOnPortal()
    {
        playerExitsWithPortal = true;
    }
}

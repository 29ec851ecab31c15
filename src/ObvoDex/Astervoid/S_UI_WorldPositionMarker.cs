/*
 * Shows one billboard marker above a single world target, such as the ship or a portal. Start
 * builds a world-space canvas under this object on the Overlay3D layer, then instantiates the
 * marker prefab inside it and caches its first child and two nested images. Each frame, Update
 * shows or hides the marker by whether a target is set, moves the canvas onto the target and turns
 * the marker along the camera-to-target line. It also bobs the child using S_GeneralControl's
 * pi2Loop and scales the marker with camera distance. The public methods swap the target and the
 * sprite shown on both images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObvoDex.Astervoid
{
public class S_UI_WorldPositionMarker : MonoBehaviour
{
    #region Variables
    #region Singleton
    /// <summary>
    /// Set in Awake; the last instance to awaken replaces any earlier one.
    /// </summary>
    public static S_UI_WorldPositionMarker instance;
    #endregion

    [Header("References")]
    [SerializeField] private Camera targetCamera;
    /// <summary>
    /// The prefab needs a RectTransform and a first child with an Image, and that child needs its
    /// own first child with an Image.
    /// </summary>
    [SerializeField] private GameObject markerPrefab;
    [SerializeField] private Transform targetToMark;
    
    private GameObject markerInstance;
    public Image markerImage;
    public Image markerImage2;
    public Transform markerChild;
    /// <summary>
    /// Rest position of the bobbing child, captured once; each frame's offset is added to it so
    /// that offsets don't build up.
    /// </summary>
    public Vector3 markerChildLocalPosition;
    private RectTransform markerRectTransform;
    private Canvas worldCanvas;

    public Sprite shipSprite;
    public Sprite portalSprite;

    [Header("Settings")]
    [SerializeField] private float markerSize = 1f;
    #endregion
    #region Build-In Methods
    private void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// The canvas has to exist before CreateMarker, which parents the marker to it.
    /// </summary>
    private void Start()
    {
        CreateWorldCanvas();
        CreateMarker();
    }

    private void CreateWorldCanvas()
    {
        // Erstelle ein neues GameObject für das World-Space-Canvas
        GameObject canvasObj = new GameObject("WorldMarkerCanvas");
        worldCanvas = canvasObj.AddComponent<Canvas>();
        worldCanvas.gameObject.layer = LayerMask.NameToLayer("Overlay3D");
        worldCanvas.transform.parent = transform;

        // Konfiguriere das Canvas als World-Space
        worldCanvas.renderMode = RenderMode.WorldSpace;
        
        // Füge notwendige Canvas-Komponenten hinzu
        CanvasScaler scaler = canvasObj.AddComponent<CanvasScaler>();
        scaler.dynamicPixelsPerUnit = 100;
        canvasObj.AddComponent<GraphicRaycaster>();
        
        canvasObj.transform.position = Vector3.zero;
        canvasObj.transform.rotation = Quaternion.identity;
            // Stelle sicher, dass das Canvas eine angemessene Größe hat
        RectTransform canvasRect = canvasObj.GetComponent<RectTransform>();
        canvasRect.sizeDelta = new Vector2(5, 5);
    }
    private void CreateMarker()
    {
        if (markerPrefab == null)
        {
            Debug.LogError("No marker prefab assigned!");
            return;
        }

        // Erstelle den Marker als Kind des World-Space-Canvas
        markerInstance = Instantiate(markerPrefab, worldCanvas.transform);
         markerChild = markerInstance.transform.GetChild(0);
        markerImage = markerInstance.transform.GetChild(0).GetComponent<Image>();
        markerImage2 = markerImage.transform.GetChild(0).GetComponent<Image>();
        markerImage.sprite = shipSprite;
        markerImage2.sprite = shipSprite;
        markerChildLocalPosition = markerChild.localPosition;
         markerRectTransform = markerInstance.GetComponent<RectTransform>();
        
        // Deaktiviere den Marker initial
        markerInstance.SetActive(false);
        
        // The marker stays inactive until Update finds a target; on success it becomes markerSize
        // units square before distance scaling.
        if (markerRectTransform == null)
        {
            Debug.LogError("Marker prefab must have a RectTransform component!");
            Destroy(markerInstance);
            return;
        }
        
        // Setze die Größe des Markers
        markerRectTransform.sizeDelta = new Vector2(markerSize, markerSize);
    }
    private void Update()
    {
        // Visibility follows the target every frame, so it replaces any earlier SetMarkerActive
        // call.
        if (markerInstance != null)
            markerInstance.SetActive(targetToMark != null);
        if (targetToMark == null || markerInstance == null || targetCamera == null)
            return;

        // Aktualisiere die Position des World-Space-Canvas
        worldCanvas.transform.position = targetToMark.position;
        
        // Lasse den Marker zur Kamera schauen
        markerInstance.transform.forward = worldCanvas.transform.position - targetCamera.transform.position;
        
        // Amplitude 0.05: the child's scale swings between 0.95 and 1.05 and it rises or sinks up
        // to 0.05 units; the factor 3 makes it bob three times as fast as pi2Loop alone.
        float scale = 0.05f*Mathf.Sin(3*S_GeneralControl.instance.pi2Loop);
        
        markerChild.localScale = Vector3.one + Vector3.one*scale;
        markerChild.localPosition = markerChildLocalPosition + Vector3.up*scale;
        
        // Skaliere den Marker basierend auf der Distanz
        AdjustMarkerScale();
    }
    private void AdjustMarkerScale()
    {
        // Scale grows linearly with distance, so 10 units gives 1 and 25 units gives 2.5, keeping
        // the marker near one apparent size.
        float distance = Vector3.Distance(worldCanvas.transform.position, targetCamera.transform.position);
        float scale = distance / 10f;
        markerRectTransform.localScale = Vector3.one * scale;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Changes only the target and leaves the current sprites, unlike the Display methods.
    /// </summary>
    public void SetTarget(Transform newTarget)
    {
        targetToMark = newTarget;
        
    }
    /// <summary>
    /// Uses the images cached in CreateMarker, so it needs Start to have run.
    /// </summary>
    public void DisplayShipPosition(Transform newTarget)
    {
        targetToMark = newTarget;
        markerImage.sprite = shipSprite;
        markerImage2.sprite = shipSprite;
        
    }
    /// <summary>
    /// Puts the portal sprite on both nested images so that the parent and child match.
    /// </summary>
    public void DisplayPortalPosition(Transform newTarget)
    {
        targetToMark = newTarget;
        markerImage.sprite = portalSprite;
        markerImage2.sprite = portalSprite;
        
    }

    /// <summary>
    /// With no target, the next Update hides the marker and skips positioning.
    /// </summary>
    public void ClearTarget()
    {
        targetToMark = null;
    }

    /// <summary>
    /// Update overwrites this on the next frame with whether a target is set.
    /// </summary>
    public void SetMarkerActive(bool active)
    {
        if (markerInstance != null)
        {
            markerInstance.SetActive(active);
        }
    }
    #endregion
}
}

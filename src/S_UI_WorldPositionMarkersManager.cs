/*
 * Keeps one marker object per tracked Transform on a world-space canvas. Each frame, Update moves
 * every marker to its target, turns it to face away from the camera, and scales it with distance.
 * It then removes entries whose target object was destroyed. AddMarker and RemoveMarker create and
 * destroy the markers themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class S_UI_WorldPositionMarkersManager : MonoBehaviour
{
    [SerializeField] private Camera targetCamera;
    [SerializeField] private GameObject markerPrefab;
    [SerializeField] private Canvas worldCanvas;
    /// <summary>
    /// Maps each target to its marker. A destroyed target still sits here as a key that compares
    /// equal to null.
    /// </summary>
    private Dictionary<Transform, GameObject> activeMarkers = new Dictionary<Transform, GameObject>();

    private void Awake()
    {
        if (targetCamera == null)
        {
            targetCamera = Camera.main;
        }

        // When no canvas is assigned, a world-space canvas is built at runtime to parent the
        // markers.
        if (worldCanvas == null)
        {
            GameObject canvasObj = new GameObject("WorldMarkerCanvas");
            worldCanvas = canvasObj.AddComponent<Canvas>();
            worldCanvas.renderMode = RenderMode.WorldSpace;
            canvasObj.AddComponent<CanvasScaler>();
            canvasObj.AddComponent<GraphicRaycaster>();
        }
    }

    private void Update()
    {
        foreach (var kvp in activeMarkers)
        {
            // Destroyed targets are skipped here and removed after the loop, because a dictionary
            // cannot change while it is being enumerated.
            if (kvp.Key == null) continue;

            kvp.Value.transform.position = kvp.Key.position;
            // Forward points away from the camera, so the viewer sees the marker's front face.
            kvp.Value.transform.forward = kvp.Value.transform.position - targetCamera.transform.position;

            float distance = Vector3.Distance(kvp.Value.transform.position, targetCamera.transform.position);
            // Scale grows in step with distance to offset perspective shrinking. Example: 20 units
            // away gives scale 2.
            float scale = distance / 10f;
            kvp.Value.transform.localScale = Vector3.one * scale;
        }

        CleanupNullMarkers();
    }

    public void AddMarker(Transform target)
    {
        // Duplicate and null targets are ignored, so there is at most one marker per target.
        if (target == null || activeMarkers.ContainsKey(target))
            return;

        GameObject marker = Instantiate(markerPrefab, worldCanvas.transform);
        marker.transform.position = target.position;

        activeMarkers.Add(target, marker);
    }

    public void RemoveMarker(Transform target)
    {
        if (target == null || !activeMarkers.ContainsKey(target))
            return;

        Destroy(activeMarkers[target]);
        activeMarkers.Remove(target);
    }

    private void CleanupNullMarkers()
    {
        // Keys are collected first because removing entries inside the foreach would throw. The
        // stored destroyed reference still finds its entry.
        var keysToRemove = new List<Transform>();

        foreach (var kvp in activeMarkers)
        {
            if (kvp.Key == null)
            {
                keysToRemove.Add(kvp.Key);
            }
        }

        foreach (var key in keysToRemove)
        {
            Destroy(activeMarkers[key]);
            activeMarkers.Remove(key);
        }
    }
}

using UnityEngine;
using TMPro;
using System.Collections;
/// <summary>
/// Singleton panel that fades in on ShowMission and fades out only when the matching mission id is
/// completed.
/// </summary>
public class S_MissionLog : MonoBehaviour
{
    public static S_MissionLog instance;

    [Header("UI References")]
    public TextMeshProUGUI missionText;
    public CanvasGroup missionPanel;

    private string currentMissionID;
    private void Awake()
    {
        // Only the first instance becomes the singleton; a later one keeps running but is not
        // reachable through instance.
        if (instance == null) instance = this;

        if (missionPanel != null)
        {
            // The panel starts fully transparent, so nothing shows until the first ShowMission
            // fades it in.
            missionPanel.alpha = 0f;
        }
        
    }
    /// <summary>
    /// Inicia una mision y hace aparecer el panel.
    /// </summary>
    public void ShowMission(string id, string text)
    {
        currentMissionID = id;
        missionText.text = "⊙ " + text;
        StartCoroutine(FadePanel(1f));
    }
    /// <summary>
    /// Cuando se cumple una mision, desaparece el panel
    /// </summary>
    public void CompleteMission(string id, System.Action onComplete = null)
    {
        // A completion for any id other than the one currently shown is ignored, and onComplete is
        // then never called.
        if (id == currentMissionID)
        {
            StartCoroutine(FadePanel(0f, () =>
            {
                if (currentMissionID == id) currentMissionID = null;
                onComplete?.Invoke(); // Ejecuta la función SOLO después de ocultarse
            }));
        }
    }
    /// <summary>
    /// Actualiza el texto de una mission
    /// </summary>
    public void UpdateMissionText(string newText)
    {
        missionText.text = "⊙ " + newText;
    }
    /// <summary>
    /// Rutina que lleva el panel gradualmente al alfa indicado.
    /// </summary>
    private IEnumerator FadePanel(float targetAlpha, System.Action onComplete = null)
    {
        // Fading starts from the current alpha, so a fade started mid-fade continues from where
        // the panel is instead of jumping.
        float startAlpha = missionPanel.alpha;
        float duration = 0.5f;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            missionPanel.alpha = Mathf.Lerp(startAlpha, targetAlpha, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // The loop can stop just short of the target, so the exact alpha is set before the
        // callback runs.
        missionPanel.alpha = targetAlpha;
        onComplete?.Invoke();
    }
}

/*
 * Polls the player ship every frame and colours the generator, thruster and detector icons with
 * enabledColor when that system reports ready, or with disabledColor when it does not.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_UI_SystemStatusIndicator : MonoBehaviour
{
    public Image imageGenerator;
    public Image imageThruster;
    public Image imageDetector;

    public Color enabledColor;
    public Color disabledColor;


    void Start()
    {

    }

    void Update()
    {
        // Because readiness is checked every frame, no event is needed, and a change shows on the
        // next frame.
        if (S_PlayerShip.instance.electricGenerator.IsSystemReady())
        {
            imageGenerator.color = enabledColor;
        }
        else
        {
            imageGenerator.color = disabledColor;
        }

        if (S_PlayerShip.instance.thrusters.IsSystemReady())
        {
            imageThruster.color = enabledColor;
        }
        else
        {
            imageThruster.color = disabledColor;
        }

        if (S_PlayerShip.instance.detector.IsSystemReady())
        {
            imageDetector.color = enabledColor;
        }
        else
        {
            imageDetector.color = disabledColor;
        }
    }
}

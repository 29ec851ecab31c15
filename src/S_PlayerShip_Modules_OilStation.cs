/*
 * Turns raw oil minerals into drinkable oil. While raw stock is available and the output is below
 * its cap, a timer runs, and every processTime seconds one raw unit becomes one drink. During
 * production the station shakes, a needle turns and a loop sound plays. When production stops, the
 * needle resets and a finish sound plays. AddOil moves a unit from the player into the station,
 * and DrinkOil spends one drink to restore stamina.
 */
using UnityEngine;

public class S_PlayerShip_Modules_OilStation : MonoBehaviour
{
    public int rawOilMinerals;
    public float cooldownOilProcess;
    public float processTime = 15;
    public int maxOilProduction = 1;
    public int oilToConsume;
    public Transform oilStationTransform;
    Vector3 oilStationLocalPosition;
    bool producing;
    public Transform productionChargeNeedle;
    Vector3 productionChargeNeedleRotation;
    public AudioSource oilStationAudioSourceMachineLoop;
    public AudioClip clip_OilStationFinished;
    public AudioSource oilStationAudioSourceGeneral;
    public AudioClip clip_OilStationOilSlurping;
    public S_UI_Bar oilToConsumeBar;
    void Start()
    {
        oilToConsumeBar.SetValue(0);
        productionChargeNeedle = GameObject.Find("PlayerShip_OilStation_ChargeNeedle").transform;
        productionChargeNeedleRotation = Vector3.zero;
        oilStationAudioSourceMachineLoop.Stop();
        oilStationLocalPosition = oilStationTransform.localPosition;
    }
    void Update()
    {
        if (rawOilMinerals > 0)
        {
            //Before limit
            if (oilToConsume < maxOilProduction)
            {
                Producing();
                cooldownOilProcess += Time.deltaTime;
                // Example: with processTime 15, the first frame after more than 15 seconds
                // converts one raw unit and resets the timer.
                if (cooldownOilProcess > processTime)
                {
                    cooldownOilProcess = 0;
                    rawOilMinerals--;
                    oilToConsume++;
                }
            }
            //Reached Limit
            else
            {
                producing = false;
            }
        }
        else
        {
            producing = false;
        }
        // This only runs on the frame where the loop is still playing but production has stopped,
        // so the finish sound plays once per run.
        if(oilStationAudioSourceMachineLoop.isPlaying && !producing)
        {
            productionChargeNeedleRotation = Vector3.zero;
            productionChargeNeedle.localEulerAngles = productionChargeNeedleRotation;
            oilStationAudioSourceGeneral.PlayOneShot(clip_OilStationFinished);
            oilStationAudioSourceMachineLoop.Stop();
        }
        // The fill fraction is the waiting drinks over the cap; 1 of 1 fills the bar.
        oilToConsumeBar.SetValue((float)oilToConsume / (float)maxOilProduction);
    }

    void Producing()
    {
        if (oilStationAudioSourceMachineLoop.isPlaying == false)
        {
            oilStationAudioSourceMachineLoop.Play();
        }
        producing = true;
        // Maps timer progress to 0 to 180 degrees about X. Example: 7.5 of 15 seconds gives 90
        // degrees.
        productionChargeNeedleRotation.x = (180 * cooldownOilProcess) / processTime; 
        productionChargeNeedle.localEulerAngles = productionChargeNeedleRotation;
        // Adds a random offset of up to 0.005 units around the stored resting position on each
        // producing frame.
        oilStationTransform.localPosition = oilStationLocalPosition + 0.005f * UnityEngine.Random.insideUnitSphere;
        
    }

    public void AddOil()
    {
        // Moves one unit from the player's oilUnits into the raw stock.
        S_GeneralControl.instance.player.oilUnits--;
        rawOilMinerals++;
    }
    public void DrinkOil()
    {
        // When no drink is waiting, nothing happens and no stamina is restored.
        if (oilToConsume > 0)
        {
            oilStationAudioSourceGeneral.PlayOneShot(clip_OilStationOilSlurping);
            oilToConsume--;
            S_GeneralControl.instance.player.StaminaRestoreOilDrink();
        }
    }
}

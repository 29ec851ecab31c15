/*
 * Keeps health and stamina values, shows each on a UI bar as the value divided by 100 (45 gives
 * 0.45), and regenerates them over time. Stamina always regenerates, health only while the player
 * is alive. NuevoJuego refills both, and Damage lowers health.
 */
using UnityEngine;

public class S_Player_HealthSystem : MonoBehaviour
{
    public float maxHealth = 100.0f;
    public float currentHealth = 100.0f;
    public float healthRestorationRate = 0.3f;
    public float maxStamina = 100.0f;
    public float currentStamina = 100.0f;
    public float staminaRestorationRate = 0.5f;
    public S_UI_Bar healthBar;
    public S_UI_Bar staminaBar;
    void Start()
    {
        
    }

    public void NuevoJuego()
    {
        currentHealth = maxHealth;
        currentStamina = maxStamina;
    }

    void Update()
    {
        healthBar.SetValue(currentHealth / 100.0f );
        staminaBar.SetValue(currentStamina / 100.0f );


        if (currentStamina < maxStamina )
        {
            // At 0.5 per second, stamina goes from 0 to 100 in about 200 s, capped at maxStamina.
            currentStamina += staminaRestorationRate * Time.deltaTime;

            if (currentStamina > maxStamina)
            {
                currentStamina = maxStamina;
            }
        }

        if (S_GeneralControl.instance.player.isAlive == true )
        {
            if (currentHealth < maxHealth)
            {
                // At 0.3 per second, health regains 30 points in about 100 s.
                currentHealth += healthRestorationRate * Time.deltaTime;

                if (currentHealth > maxHealth)
                {
                    currentHealth = maxHealth;
                }
            }
        }
    }

    public void Damage( float d )
    {
        currentHealth -= d;
        // Health never goes below 0, which S_Player.DamagePlayer uses to detect death.
        if( currentHealth < 0.0f)
        {
            currentHealth = 0.0f;
        }
    }
}

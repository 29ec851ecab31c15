/*
 * Shows a highlight child only while Highlight keeps being called. Mine reports its resource type
 * to the player, plays the matching destruction effect and destroys the object. Update is switched
 * off at start and runs only for the short window each Highlight call opens.
 */
using UnityEngine;

public class M_MineableResource : MonoBehaviour
{
    private float countdown = 0;
    private GameObject highlightObject;

    public enum MineableType
    {
        Oil,
        Energy,
        Voidolite
    }
    public MineableType myType = MineableType.Oil;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        enabled = false;

        highlightObject = transform.GetChild(0).gameObject;
        highlightObject.SetActive(false);
    }


    /// <summary>
    /// Each enum value maps to the collected type and effect of the same name; the object is
    /// destroyed after the switch whatever the type.
    /// </summary>
    public void Mine()
    {
        switch (myType)
        {
            case MineableType.Oil:
                S_GeneralControl.instance.player.ObjectCollected(S_Player.CollectedObjectType.Oil);
                S_VFX.instance.AsteroidDestroyed_Oil(transform.position);
                break;

            case MineableType.Energy:
                S_GeneralControl.instance.player.ObjectCollected(S_Player.CollectedObjectType.Energy);
                S_VFX.instance.AsteroidDestroyed_Energy(transform.position);
                break;

            case MineableType.Voidolite:
                S_GeneralControl.instance.player.ObjectCollected(S_Player.CollectedObjectType.Voidolite);
                S_VFX.instance.AsteroidDestroyed_Voidolite(transform.position);
                break;
        }

        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (countdown >= 0)
        {
            highlightObject.SetActive(true);
            countdown -= Time.deltaTime;
        }
        else
        {
            highlightObject.SetActive(false);
            enabled = false;
        }
    }

    /// <summary>
    /// Called repeatedly, for example each frame while aimed at, this keeps the highlight on; once
    /// calls stop, Update counts 0.1 past zero, then hides it and disables itself.
    /// </summary>
    public void Highlight()
    {
        countdown = 0.1f;
        enabled = true;
    }
}

/*
 * Used on breath or attack objects. When isEnemy is set, a trigger contact with a collider on
 * targetLayer takes damageToPlayer from the Dragon_Player singleton. Its public methods deactivate
 * the object, start a 1.5 second camera shake or play its audio source. Both singletons are cached
 * in OnEnable.
 */
using UnityEngine;

public class DragonB_Player : MonoBehaviour
{
    //Parameters
    private Camera_Shake camShake;
    public bool isEnemy;
    public int targetLayer;
    public int damageToPlayer;

    //Local Parameters
    private Dragon_Player player;

    #region AUDIO
    public AudioSource source;
    #endregion

    //OnEnable Called..
    private void OnEnable()
    {
        if (camShake == null && Camera_Shake.Instance != null)
        {
            camShake = Camera_Shake.Instance;
        }

        if (isEnemy && Dragon_Player.Instance != null)
        {
            player = Dragon_Player.Instance;
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (isEnemy)
        {
            int layer = col.gameObject.layer;

            // targetLayer is compared as a raw layer number, not as a bit mask.
            if (layer == targetLayer)
            {
                player.Decrease_Health(damageToPlayer);
            }
        }
    }

    public void EndTrigger()
    {
        gameObject.SetActive(false);
    }

    public void CameraTrigger()
    {
        StartCoroutine(camShake.Shake(1.5f, 0.1f));
    }

    public void SoundTrigger()
    {
        Debug.Log("x");
        source.Play();
    }
}

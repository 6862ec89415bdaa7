/*
 * The player dragon. Awake takes its stats from M_Stat's current SO_Dragon. Start moves it to a
 * screen-space spawn x and caches the singletons. Update steps it up or down toward a target
 * position and fires the breath attack. Health, energy and score change only through the public
 * Player_ methods, and each raises its matching PlayerDelegate so listeners can refresh. At zero
 * health it plays a death sound, spawns a pooled particle and raises Player_Death_Event. The score
 * is saved when the game manager raises its end event.
 */
using UnityEngine;

public class Dragon_Player : MonoBehaviour
{
    //Parameter
    public Animator anim;
    public SpriteRenderer sprite;

    [Space]
    public Animator breathAnim;
    public GameObject breath;
    public int breathDamage;

    [Space]
    public float speed;
    public float accel;
    /// <summary>
    /// Target position. Input is read only after the dragon has reached it, so one press moves it
    /// by exactly one increment.
    /// </summary>
    Vector2 newPos;

    //Delegates
    public delegate void PlayerDelegate();

    public PlayerDelegate Player_Health_Event;
    public PlayerDelegate Player_Energy_Event;
    public PlayerDelegate Player_Breath_Event;
    public PlayerDelegate Player_Score_Event;
    public PlayerDelegate Player_Death_Event;

    //Global Variable
    [Space]
    public SO_Dragon stat;

    public int p_currentHealth { get; set; }
    public int p_maxHealth { get; set; }
    public float p_currentEnergy { get; set; }
    public float p_maxEnergy { get; set; }
    public int p_currentScore { get; set; }
    /// <summary>
    /// Energy cost of one breath, set in Awake.
    /// </summary>
    private float p_reqEnergy;

    /// <summary>
    /// Given in screen pixels; Start converts only its x to world space.
    /// </summary>
    public Vector3 spawnPoint;
    Camera cam;
    public float increment;
    /// <summary>
    /// Limits that are symmetric around zero, set in Start from the starting y.
    /// </summary>
    float maxY, minY;

    //Local Variable
    private Camera_Shake camShake;
    private M_PoolObject poolManager;
    public bool p_dragonUnlocked { get; set; }
    bool amIDeath;
    private M_Game gameManager;

    #region AUDIO
    [Space]
    public AudioSource source;
    public AudioSource sourceHit;
    public AudioClip[] clips;
    #endregion

    public static Dragon_Player Instance;

    //Awake Called..
    private void Awake()
    {
        // Set in Awake so that other components can fetch it in their own Start or OnEnable.
        Instance = this;

        //Set-Value By M_Stat
        if (M_Stat.Instance != null)
        {
            // Without an M_Stat, the stat assigned in the inspector is used.
            stat = M_Stat.Instance.currentStat;
        }

        p_currentHealth = stat.d_StartingHealth;
        p_maxHealth = stat.d_MaxHealth;
        p_currentEnergy = 0;
        p_maxEnergy = stat.d_MaxEnergy;
        // Twenty percent of max energy, rounded down. With a max of 55 the cost is 11.
        p_reqEnergy = Mathf.Floor(p_maxEnergy * 20 / 100);
    }

    //Start Called..
    private void Start()
    {
        if (M_Game.Instance != null)
        {
            gameManager = M_Game.Instance;
        }

        cam = Camera.main;
        Vector3 worldPoint = cam.ScreenToWorldPoint(spawnPoint);
        // Only x comes from the screen point, so the scene-placed y and z are kept.
        Vector3 result = new Vector3(worldPoint.x, transform.position.y, transform.position.z);
        newPos = result;
        transform.position = result;

        maxY = transform.position.y + increment;
        // Example: with a start y of 1 and an increment of 2, maxY is 3 and minY is -3, and steps
        // land at -3, -1, 1 and 3.
        minY = maxY * -1;

        anim.runtimeAnimatorController = stat.d_Controller;
        sprite.sprite = stat.d_Image;

        breathAnim.runtimeAnimatorController = stat.d_BreathController;

        if (Camera_Shake.Instance != null)
        {
            camShake = Camera_Shake.Instance;
        }

        if (M_PoolObject.Instance != null)
        {
            poolManager = M_PoolObject.Instance;
        }

        gameManager.End_Game_Event += EndGame;
    }

    //Update Called..
    private void Update()
    {
        Movement();
    }

    private void Movement()
    {
        transform.position = Vector2.MoveTowards(transform.position, newPos, (speed + accel) * Time.deltaTime);
        float dist = Vector2.Distance(transform.position, newPos);

        // MoveTowards lands exactly on the target, so the distance reaches zero and new input is
        // accepted.
        if (dist <= 0)
        {
            // Up is checked before down, and both before Space, so a breath needs the dragon at
            // rest with no arrow key held.
            if (Input.GetKey(KeyCode.UpArrow) && transform.position.y < maxY || Input.GetKey(KeyCode.W) && transform.position.y < maxY)
            {
                newPos = new Vector2(transform.position.x, transform.position.y + increment);
            }
            else if (Input.GetKey(KeyCode.DownArrow) && transform.position.y > minY || Input.GetKey(KeyCode.S) && transform.position.y > minY)
            {
                newPos = new Vector2(transform.position.x, transform.position.y - increment);
            }
            else if (Input.GetKeyDown(KeyCode.Space) && p_currentEnergy >= p_reqEnergy)
            {
                p_currentEnergy -= p_reqEnergy;
                breath.SetActive(true);
                anim.SetTrigger("Breath");
                breathAnim.SetTrigger("Breath");

                if(Player_Energy_Event != null)
                {
                    Player_Energy_Event();
                }

                if (Player_Breath_Event != null)
                {
                    Player_Breath_Event();
                }
            }
        }
    }

    //Parameters For Stats
    #region PARAMETER_STATS
    public void Player_Health(int _amount)
    {
        // Healing overload. It caps health at p_maxHealth, and unlike Decrease_Health it plays no
        // hit feedback and never calls Death.
        p_currentHealth += _amount;
        if (p_currentHealth > p_maxHealth)
        {
            p_currentHealth = p_maxHealth;
        }

        if (Player_Health_Event != null)
        {
            Player_Health_Event();
        }
    }

    public void Player_Health()
    {
        // Has the same effect as Decrease_Health(1).
        p_currentHealth -= 1;
        sourceHit.Play();
        anim.SetTrigger("Hit");

        if (p_currentHealth <= 0)
        {
            Death();
        }
        else
        {
            StartCoroutine(camShake.Shake(.1f, 0.09f));
        }
        
        if (Player_Health_Event != null)
        {
            Player_Health_Event();
        }
    }

    public void Decrease_Health(int _amount)
    {
        // Health can fall below zero. The event fires after Death or the shake, so listeners see
        // the final value.
        p_currentHealth -= _amount;
        sourceHit.Play();
        anim.SetTrigger("Hit");

        if (p_currentHealth <= 0)
        {
            Death();
        }
        else
        {
            StartCoroutine(camShake.Shake(.1f, 0.09f));
        }

        if (Player_Health_Event != null)
        {
            Player_Health_Event();
        }
    }

    private void SoundDeath()
    {
        // The death sound is expected at index 1 of clips.
        source.clip = clips[1];
        source.Play();
    }

    private void Death()
    {
        SoundDeath();
        poolManager.SpawnFromPool(stat.d_ParticleTag, transform.position, Quaternion.identity);
        amIDeath = true;
        anim.SetBool("IsDeath", amIDeath);
        Debug.Log("Dragon has been slayed!");

        if (Player_Death_Event != null)
        {
            Player_Death_Event();
        }
    }

    /// <summary>
    /// The result is kept within 0 and p_maxEnergy. For example, 95 plus 20 with a max of 100 gives
    /// 100.
    /// </summary>
    public void Player_Energy(float _amount, bool _increase)
    {
        if (_increase)
        {
            p_currentEnergy += _amount;
        }
        else
        {
            p_currentEnergy -= _amount;
        }

        if (p_currentEnergy > p_maxEnergy)
        {
            p_currentEnergy = p_maxEnergy;
        }
        else if (p_currentEnergy <= 0)
        {
            p_currentEnergy = 0;
        }

        if (Player_Energy_Event != null)
        {
            Player_Energy_Event();
        }
    }

    public void Player_Food_Effect(int _index)
    {
        // The index comes from a food's f_IndexStatus. Cases 1, 2 and 8, and any unlisted index,
        // do nothing.
        switch (_index)
        {
            case 0:
                Player_Health(1);
                Player_Energy(20f, true);
                break;
            case 1:
                break;
            case 2:
                break;
            case 3:
                Player_Energy(25f, true);
                break;
            case 4:
                Player_Health(1);
                Player_Energy(18f, true);
                break;
            case 5:
                Player_Energy(23f, true);
                break;
            case 6:
                Player_Health(1);
                Player_Energy(25f, true);
                break;
            case 7:
                Player_Energy(10f, false);
                break;
            case 8:
                break;
            case 9:
                Player_Health(3);
                // The clamp in Player_Energy cuts this down to p_maxEnergy, so case 9 fills energy
                // completely.
                Player_Energy(1000f, true);
                break;
        }
    }

    public void Player_Score(int _amount)
    {
        p_currentScore += _amount;

        if (Player_Score_Event != null)
        {
            Player_Score_Event();
        }
    }

    /// <summary>
    /// Health is set to a fixed 3 rather than a stat value. The score loses 100 but stops at zero,
    /// so 60 becomes 0. All three events then fire before the animator's death flag is cleared.
    /// </summary>
    public void Player_Revive()
    {
        p_currentEnergy = 0;
        p_currentHealth = 3;
        p_currentScore -= 100;

        if (p_currentScore < 0)
        {
            p_currentScore = 0;
        }

        if (Player_Energy_Event != null)
        {
            Player_Energy_Event();
        }

        if (Player_Health_Event != null)
        {
            Player_Health_Event();
        }

        if(Player_Score_Event != null)
        {
            Player_Score_Event();
        }

        amIDeath = false;
        anim.SetBool("IsDeath", amIDeath);
    }
    #endregion

    private void EndGame()
    {
        // Passes the final score and the unlock flag to the game manager.
        gameManager.Save(p_currentScore, p_dragonUnlocked);
    }
}

/*
 * Runs a boss enemy that slides in from wherever it is enabled, then cycles timed attack or food
 * patterns while stepping up and down, until it is killed or told to escape. OnEnable loads stats
 * from the dragon or monster asset, subscribes to the player's breath event and the UI's boss-gone
 * event, and queues StartPattern, which raises one pattern flag after breakTime. FixedUpdate moves
 * toward newPos and launches the flagged pattern together with an EndPattern timer, which stops
 * that pattern and queues the next StartPattern. Death or Escape stops every coroutine and
 * unsubscribes both handlers.
 */
using UnityEngine;
using System.Collections;

public class Monster_Enemy : MonoBehaviour
{
    public SO_Dragon draStat;
    public SO_Monsters moStat;

    [Space]
    public bool isDragon;

    public Animator breathAnim;
    public GameObject breath;

    [Space]
    public Animator anim;
    public float speed;
    public float accel;
    /// <summary>
    /// Vertical step in world units for each up or down move, and also the distance from midY to
    /// maxY.
    /// </summary>
    public float increment;

    private float startSpeed;
    private float startAccel;
    private bool up, down;

    [Space]
    public bool dodge;
    public float dodgeDelay;
    public float dodgeBackTime;

    /// <summary>
    /// One flag per pattern, where index 4 (breath) is read only when isDragon. duration holds the
    /// matching seconds, so both arrays need four entries, or five for a dragon.
    /// </summary>
    public bool[] pattern;
    public float[] duration;

    private float midY, maxY, minY;

    [Space]
    public GameObject[] s_sides;
    public GameObject s_middle;

    public float shootTime;
    public float breakTime;

    [Space]
    public GameObject[] s_food;
    public string[] foodTags;
    public string foodDrop;

    private string skillTag;
    private bool shoot;
    private Vector2 newPos;

    private M_PoolObject poolManager;

    private Camera cam;

    /// <summary>
    /// intro keeps the slow entry speed until the first arrival. escape and disappear drive the
    /// exit, and both flip back to false when the object turns itself off screen.
    /// </summary>
    private bool intro, escape, disappear;
    /// <summary>
    /// True from the end of a pattern until the next one starts after breakTime; DodgeDelay only
    /// acts inside this window.
    /// </summary>
    private bool endPattern;
    private int currentHealth;

    private Dragon_Player player;
    private UI_Gameplay uiGamePlay;

    public int targetLayer;

    public AudioSource source;

    void OnEnable()
    {
        if (isDragon)
        {
            anim.runtimeAnimatorController = draStat.d_Controller;
            skillTag = draStat.d_AI_SkillTag;
            currentHealth = draStat.d_MaxHealth;
            breathAnim.runtimeAnimatorController = draStat.d_BreathController;
        } else
        {
            anim.runtimeAnimatorController = moStat.mo_Controller;
            skillTag = moStat.mo_SkillTag;
            currentHealth = moStat.mo_Health;
        }
        

        // midY is the y the boss had when enabled. minY mirrors maxY around zero, e.g. midY 1 and
        // increment 2 give maxY 3 and minY -3.
        midY = transform.position.y;
        maxY = midY + increment;
        minY = maxY * -1;

        cam = Camera.main;
        // Entry target: the world x of a point 90 pixels left of the screen's right edge, at y 0.
        var center = cam.ScreenToWorldPoint(new Vector3(Screen.width - 90, 0, 0));
        newPos = new Vector2(center.x, 0);

        startSpeed = 1f;
        startAccel = 1f;

        intro = true;

        // Slow entry at 0.3 + 0.3 units per second; Movement swaps in startSpeed and startAccel on
        // first arrival.
        speed = accel = 0.3f;

        if (M_PoolObject.Instance != null)
        {
            poolManager = M_PoolObject.Instance;
        }

        if (Dragon_Player.Instance != null)
        {
            player = Dragon_Player.Instance;
        }
        // Dodge and Escape are subscribed on every enable and removed in Escape or Death, so each
        // re-enable adds one more of each unless one of those ran first.
        player.Player_Breath_Event += Dodge;

        if (UI_Gameplay.Instance != null)
        {
            uiGamePlay = UI_Gameplay.Instance;
        }
        uiGamePlay.Boss_Gone_Event += Escape;

        StartCoroutine(StartPattern());
    }

    void FixedUpdate()
    {
        Movement();

        // A dodge moves one increment up or down at random, and BackToMid then steps back toward
        // midY after dodgeBackTime.
        if (dodge)
        {
            switch (Random.Range(0, 2))
            {
                case 0:
                    up = true;
                    break;
                case 1:
                    down = true;
                    break;
            }
            dodge = !dodge;
            StartCoroutine(BackToMid(dodgeBackTime));
        }

       

        // Only the first raised flag starts. NoPattern then clears every flag, so the pattern and
        // its EndPattern timer start once rather than on every physics step.
        if (pattern[0])
        {
            StartCoroutine(Pattern1());
            StartCoroutine(EndPattern(duration[0]));
            NoPattern();
        } else if (pattern[1])
        {
            StartCoroutine(Pattern2());
            StartCoroutine(EndPattern(duration[1]));
            NoPattern();
        } else if (pattern[2])
        {
            StartCoroutine(Pattern3());
            StartCoroutine(EndPattern(duration[2]));
            NoPattern();
        } else if (pattern[3])
        {
            StartCoroutine(Pattern4());
            StartCoroutine(EndPattern(duration[3]));
            NoPattern();
        }

        if (isDragon)
        {
            // pattern[4] can still be set here only when none of 0 to 3 was raised, because
            // NoPattern clears index 4 too.
            if (pattern[4])
            {
                StartCoroutine(Pattern5());
                StartCoroutine(EndPattern(duration[4]));
                NoPattern();
            }
        }
    }

    void NoPattern()
    {
        for (int i = 0; i < pattern.Length; i++)
        {
            pattern[i] = false;
        }
    }

    void NoSpawner()
    {
        s_middle.SetActive(false);

        for (int i = 0; i < s_sides.Length; i++)
        {
            s_sides[i].SetActive(false);
        }

        for (int i = 0; i < s_food.Length; i++) {
            s_food[i].SetActive(false);
        }
    }

    void Dodge()
    {
        StartCoroutine(DodgeDelay());
    }

    IEnumerator DodgeDelay()
    {
        yield return new WaitForSeconds(dodgeDelay);
        // Dodges only in the pause between patterns. StopAllCoroutines also cancels the
        // StartPattern and BackToMid that EndPattern queued, so StartPattern is restarted here and
        // breakTime is counted again from now.
        if (endPattern)
        {
            StopAllCoroutines();
            NoSpawner();
            dodge = true;
            StartCoroutine(StartPattern());
        }
    }

    void Movement()
    {
        // Time.deltaTime inside FixedUpdate gives the fixed step. MoveTowards lands exactly on
        // newPos once it is within one step, which is why arrival is tested with dist <= 0.
        transform.position = Vector2.MoveTowards(transform.position, newPos, (speed + accel) * Time.deltaTime);

        float dist = Vector2.Distance(transform.position, newPos);

        if (dist <= 0)
        {
            if (intro)
            {
                speed = startSpeed;
                accel = startAccel;
                intro = false;
            }

            // Exit finished: the object is turned off and both exit flags flip back to false for
            // the next enable.
            if (disappear)
            {
                gameObject.SetActive(false);
                disappear = !disappear;
                escape = !escape;
            }

            // Each up or down request moves the target by one increment, bounded by maxY and minY;
            // e.g. at y 0 with increment 2, up sets target y to 2. While travelling, the outer
            // else clears the flags, so a request set mid-move is dropped.
            if (up && transform.position.y < maxY)
            {
                newPos.y = transform.position.y + increment;
            }
            else if (down && transform.position.y > minY)
            {
                newPos.y = transform.position.y - increment;
            } else
            {
                up = down = false;
            }
        } else
        {
            up = down = false;
        }
    }

    void Spawn(string tag, Vector3 pos, Quaternion rot)
    {
        // Projectiles and food appear 0.1 units left of the spawn point.
        pos.x -= 0.1f;
        poolManager.SpawnFromPool(tag, pos, rot);
    }

    IEnumerator BackToMid(float _waitTime)
    {
        yield return new WaitForSeconds(_waitTime);
        // Requests one step toward midY; at exactly midY neither flag is set.
        if (transform.position.y < midY)
        {
            up = true;
        }

        if (transform.position.y > midY)
        {
            down = true;
        }

        // When escaping, the target becomes a point 300 pixels past the right edge, reached at
        // entry speed; Movement deactivates the boss on arrival.
        if (escape)
        {
            var center = cam.ScreenToWorldPoint(new Vector3(Screen.width + 300, 0, 0));
            newPos = new Vector2(center.x, 0);
            disappear = true;
            speed = accel = 0.3f;
        }
    }

    /// <summary>
    /// Fires one projectile from the middle every shootTime, with a random step up, none or down
    /// before each shot. It loops until EndPattern, DodgeDelay, Escape or Death stops all
    /// coroutines.
    /// </summary>
    IEnumerator Pattern1()
    {
        while (enabled)
        {
            switch (Random.Range(0, 3))
            {
                case 0:
                    up = true;
                    break;
                case 1:
                    break;
                case 2:
                    down = true;
                    break;
            }

            shoot = true;
            s_middle.SetActive(true);
            if (shoot)
            {
                Spawn(skillTag, s_middle.transform.position, Quaternion.identity);
                source.Play();
            }
            yield return new WaitForSeconds(shootTime);
            shoot = false;
        }
    }

    /// <summary>
    /// Each pass fires either the middle shot or one shot per side point, with even odds.
    /// </summary>
    IEnumerator Pattern2()
    {
        while (enabled)
        {
            shoot = true;
            switch (Random.Range(0, 2))
            {
                case 0:
                    s_middle.SetActive(true);
                    if (shoot)
                    {
                        Spawn(skillTag, s_middle.transform.position, Quaternion.identity);
                        source.Play();
                    }
                    break;
                case 1:
                    for (int i = 0; i < s_sides.Length; i++)
                    {
                        s_sides[i].SetActive(true);
                        if (shoot)
                        {
                            Spawn(skillTag, s_sides[i].transform.position, Quaternion.identity);
                            source.Play();
                        }
                    }
                    break;
            }
            yield return new WaitForSeconds(shootTime);
            shoot = false;
        }
    }

    IEnumerator Pattern3()
    {
        while (enabled)
        {
            shoot = true;
            // Three equally likely volleys: middle plus all sides, sides only, or middle only.
            switch (Random.Range(0, 3))
            {
                case 0:
                    s_middle.SetActive(true);
                    if (shoot)
                    {
                        Spawn(skillTag, s_middle.transform.position, Quaternion.identity);
                        source.Play();
                    }
                    for (int i = 0; i < s_sides.Length; i++)
                    {
                        s_sides[i].SetActive(true);
                        if (shoot)
                        {
                            Spawn(skillTag, s_sides[i].transform.position, Quaternion.identity);
                            source.Play();
                        }
                    }
                    break;
                case 1:
                    for (int i = 0; i < s_sides.Length; i++)
                    {
                        s_sides[i].SetActive(true);
                        if (shoot)
                        {
                            Spawn(skillTag, s_sides[i].transform.position, Quaternion.identity);
                            source.Play();
                        }
                    }
                    break;
                case 2:
                    s_middle.SetActive(true);
                    if (shoot)
                    {
                        Spawn(skillTag, s_middle.transform.position, Quaternion.identity);
                        source.Play();
                    }
                    break;
            }
            yield return new WaitForSeconds(shootTime);
            shoot = false;
        }
    }

    IEnumerator Pattern4()
    {
        while (enabled)
        {
            shoot = true;
            // One food tag is drawn per pass and used at every point in that pass. s_food needs at
            // least two points and foodTags at least one.
            int pick = Random.Range(0, 3);
            int rand = Random.Range(0, foodTags.Length);
            switch (pick)
            {
                case 0:
                    s_food[0].SetActive(true);
                    if (shoot)
                    {
                        Spawn(foodTags[rand], s_food[0].transform.position, Quaternion.identity);
                    }
                    break;
                case 1:
                    for (int i = 0; i < s_food.Length; i++)
                    {
                        s_food[i].SetActive(true);
                        if (shoot)
                        {
                            Spawn(foodTags[rand], s_food[i].transform.position, Quaternion.identity);
                        }
                    }
                    break;
                case 2:
                    s_food[1].SetActive(true);
                    if (shoot)
                    {
                        Spawn(foodTags[rand], s_food[1].transform.position, Quaternion.identity);
                    }
                    break;
            }
            yield return new WaitForSeconds(shootTime);
            shoot = false;
        }
    }

    IEnumerator Pattern5()
    {
        // Waits one frame, then plays the breath animation once; its EndTrigger event ends it.
        yield return null;
        breath.SetActive(true);
        anim.SetTrigger("Breath");
        breathAnim.SetTrigger("Breath");
    }

    /// <summary>
    /// Ends the running pattern after its duration. It opens the dodge window, stops every
    /// coroutine including the pattern loop, hides the spawn points, steps toward midY and queues
    /// the next pattern.
    /// </summary>
    IEnumerator EndPattern(float _waitTime)
    {
        yield return new WaitForSeconds(_waitTime);
        endPattern = true;
        StopAllCoroutines();
        NoSpawner();
        StartCoroutine(BackToMid(dodgeBackTime));
        StartCoroutine(StartPattern());
    }

    IEnumerator StartPattern()
    {
        yield return new WaitForSeconds(breakTime);
        endPattern = false;
        // randSpawn is 1 to 10, so an odd attack roll and an even food roll (pattern 3) each come
        // up half the time. A dragon splits its attack half between breath and patterns 0 to 2,
        // e.g. randSpawn 7, switch 1 and rand 2 start Pattern3; a monster always uses rand.
        var randSpawn = Random.Range(1, 11);
        if (randSpawn % 2 == 1)
        {
            int rand = Random.Range(0, 3);
            if (isDragon)
            {
                switch (Random.Range(0, 2))
                {
                    case 0:
                        pattern[4] = true;
                        break;
                    case 1:
                        pattern[rand] = true;
                        break;
                }
            } else
            {
                pattern[rand] = true;
            }
        }
        else
        {
            pattern[3] = true;
        }
    }

    public void Escape()
    {
        // Setting escape before BackToMid makes it retarget off screen. It also stops
        // OnTriggerEnter2D from dealing damage during the exit.
        escape = true;
        StopAllCoroutines();
        NoSpawner();
        player.Player_Breath_Event -= Dodge;
        uiGamePlay.Boss_Gone_Event -= Escape;
        StartCoroutine(BackToMid(dodgeBackTime));
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Only contacts on targetLayer hurt the boss, each one by the player's breathDamage.
        var layer = col.gameObject.layer;
        if (layer == targetLayer)
        {
            if (!escape)
            {
                Hit(player.breathDamage);
                anim.SetTrigger("Hit");
            }
        }
    }

    public void Hit(int _amount)
    {
        currentHealth -= _amount;
        // Any hit that takes health to zero or below ends the boss at once.
        if (currentHealth <= 0)
        {
            Death();
        }
    }

    private void Death()
    {
        // Drop reads the boss's y and its spawn points before the object is turned off.
        Drop();
        StopAllCoroutines();
        NoSpawner();
        player.Player_Breath_Event -= Dodge;
        uiGamePlay.Boss_Gone_Event -= Escape;
        gameObject.SetActive(false);
        // BossDeath makes the UI hide the marker and resume the navigator. p_dragonUnlocked later
        // changes the end-screen reward text.
        uiGamePlay.BossDeath();
        player.p_dragonUnlocked = true;
        Debug.Log("Enemy Death");
    }

    private void Drop()
    {
        Vector3[] dropPoints = new Vector3[0];
        // Drop points depend on y exactly matching maxY, 0 or minY; at any other y nothing drops.
        // E.g. at maxY, foodDrop lands at the middle point and a random food tag at s_sides[1].
        if (transform.position.y == maxY)
        {
            dropPoints = new Vector3[2];
            dropPoints[0] = s_middle.transform.position;
            dropPoints[1] = s_sides[1].transform.position;
        } else if (transform.position.y == 0)
        {
            dropPoints = new Vector3[3];
            dropPoints[0] = s_middle.transform.position;
            dropPoints[1] = s_sides[0].transform.position;
            dropPoints[2] = s_sides[1].transform.position;
        } else if (transform.position.y == minY)
        {
            dropPoints = new Vector3[2];
            dropPoints[0] = s_middle.transform.position;
            dropPoints[1] = s_sides[0].transform.position;
        }

        for (int i = 0; i < dropPoints.Length; i++)
        {
            string tag;
            // The first point always gets foodDrop, and the rest get random foodTags.
            if (i == 0)
            {
                tag = foodDrop;
            } else
            {
                int rand = Random.Range(0, foodTags.Length);
                tag = foodTags[rand];
            }
            Spawn(tag, dropPoints[i], Quaternion.identity);
        }
    }
}

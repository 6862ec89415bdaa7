/*
 * Checks the level's boss encounters by loading Level_1 with a fixed random seed, then running
 * frames, pressing keys and reading game state through the helpers of the Game base class. The
 * constructor keeps the gameplay UI and the boss spawner for every test; Arrived waits for a boss
 * to come in, and ToLane moves the Dragon onto a lane before it breathes. One test follows Boss1
 * through its attack, dodge and escape and then has Boss2's breath hurt the Dragon. A second trims
 * the bar's boss markers to one, and a third kills Boss1 with breath hits and checks the drop and
 * the bar.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BossTests : Game
{
    readonly UI_Gameplay ui;
    readonly Spawner_Boss bosses;

    public BossTests()
    {
        // A fixed seed makes the game's Random.Range draws, and with them the spawns and boss
        // moves, the same on every run.
        UnityEngine.Random.InitState(1);
        Load("Level_1");
        ui = UI_Gameplay.Instance;
        bosses = Find<Spawner_Boss>();
    }

    //Waits for the boss to come in from the right
    Monster_Enemy Arrived(GameObject _boss)
    {
        RunUntil(() => _boss.activeSelf && _boss.transform.position.x < 8.2f, 40);
        Run(0.2f, true);
        return _boss.GetComponent<Monster_Enemy>();
    }

    //Flies to the lane nearest to _y
    static void ToLane(float _y)
    {
        // Lanes lie 1.5 apart, so a _y of 2.1 gives 2.1 / 1.5 = 1.4, which rounds to 1 and picks
        // the lane at 1.5.
        float lane = (float)System.Math.Round(_y / 1.5f) * 1.5f;
        for (int i = 0; i < 4 && Dragon.transform.position.y != lane; i++)
        {
            Press(Dragon.transform.position.y < lane ? KeyCode.W : KeyCode.S);
            Run(0.2f, true);
        }
    }

    [Fact]
    public void BossComesAttacksAndEscapesAndADragonBossBreathHurts()
    {
        RunUntil(() => ui.stopCounting, 6);
        Assert.Equal(5, Mathf.Floor(ui.navigator.value));
        Run(3.9f, true);
        Assert.False(bosses.Boss1.activeSelf);
        Run(0.2f, true);
        Assert.True(bosses.Boss1.activeSelf);
        RunUntil(() => Active("Rock_Shot(Clone)") != null, 5);

        Monster_Enemy golem = bosses.Boss1.GetComponent<Monster_Enemy>();
        bool dodged = false;
        ToLane(1.5f);
        for (int i = 0; i < 40 && !dodged; i++)
        {
            Dragon.Player_Energy(1000, true);
            Press(KeyCode.Space);
            // Each breath gets 18 frames of 1/60 second, about 0.3 seconds, and dodge is sampled
            // on every frame because it may be set only briefly.
            for (int frame = 0; frame < 18; frame++)
            {
                Run(1f / 60, true);
                dodged |= golem.dodge;
            }
        }
        Assert.True(dodged);

        RunUntil(() => !ui.stopCounting, 6);
        Assert.False(ui.navEnemies[0].gameObject.activeSelf);
        Assert.DoesNotContain(ui.Boss_Gone_Event.GetInvocationList(), _handler => _handler.Target == golem);
        Assert.True(M_Spawner.Instance.isSpawn);
        RunUntil(() => !bosses.Boss1.activeSelf, 8);
        Assert.True(ui.navigator.value > 6);

        Monster_Enemy dragonBoss = Arrived(bosses.Boss2);
        ToLane(dragonBoss.transform.position.y);
        dragonBoss.pattern[4] = true;
        RunUntil(() => dragonBoss.breath.activeSelf, 1);
        int health = Dragon.p_currentHealth;
        // A single frame after the boss's breath turns on, the Dragon must have lost exactly one
        // health point.
        Engine.Frame();
        Assert.Equal(health - 1, Dragon.p_currentHealth);
    }

    [Fact]
    public void ALevelWithOneBossMarkerStillRunsItsBarToTheBoss()
    {
        //Not Load, which runs a frame: the markers are trimmed before UI_Gameplay.Start reads them
        SceneManager.LoadScene("Level_1");
        UI_Gameplay.Instance.navEnemies = new[] { UI_Gameplay.Instance.navEnemies[0] };
        RunUntil(() => UI_Gameplay.Instance.stopCounting, 6);
        Assert.Equal(5, Mathf.Floor(UI_Gameplay.Instance.navigator.value));
    }

    [Fact]
    public void EnoughBreathHitsKillTheBossWhichDropsFoodAndTheBarGoesOn()
    {
        Monster_Enemy golem = Arrived(bosses.Boss1);
        for (int i = 0; i < 10 && bosses.Boss1.activeSelf; i++)
        {
            //Breathes when the boss stands on a lane
            RunUntil(() => !Dragon.breath.activeSelf && golem.transform.position.y % 1.5f == 0, 5);
            ToLane(golem.transform.position.y);
            Dragon.Player_Energy(1000, true);
            Press(KeyCode.Space);
            RunUntil(() => !bosses.Boss1.activeSelf || !Dragon.breath.activeSelf, 3);
        }
        Assert.False(bosses.Boss1.activeSelf);
        Assert.NotNull(Active("Food_9(Clone)"));
        Assert.False(ui.navEnemies[0].gameObject.activeSelf);
        Assert.True(Dragon.p_dragonUnlocked);
        Assert.DoesNotContain(ui.Boss_Gone_Event.GetInvocationList(), _handler => _handler.Target == golem);
        float progress = ui.navigator.value;
        Run(0.5f, true);
        Assert.True(ui.navigator.value > progress);
        Assert.True(M_Spawner.Instance.isSpawn);
    }
}

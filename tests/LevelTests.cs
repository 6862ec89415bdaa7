/*
 * Plays Level_1 frame by frame through the Game helpers, mostly after QuietLevel so that only
 * objects the test spawns appear. It checks lane movement, breath, food and obstacle effects, the
 * HUD, pause, death with revive and restart, background looping, pooled effects and the full level
 * end with its save.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : Game
{
    [Fact]
    public void DragonFliesOneLaneAtATimeWithinItsBounds()
    {
        QuietLevel();
        // Lanes are 1.5 apart. A W press goes from 0 to 1.5, holding Up stays at the top, 60
        // frames of S stop at -1.5, and one Up press returns to 0.
        Press(KeyCode.W);
        Run(0.5f);
        Assert.Equal(1.5f, Dragon.transform.position.y);
        Press(KeyCode.UpArrow, 30);
        Run(0.5f);
        Assert.Equal(1.5f, Dragon.transform.position.y);
        Press(KeyCode.S, 60);
        Run(0.5f);
        Assert.Equal(-1.5f, Dragon.transform.position.y);
        Press(KeyCode.UpArrow);
        Run(0.5f);
        Assert.Equal(0f, Dragon.transform.position.y);
    }

    [Fact]
    public void BreathSpendsEnergyDestroysObstaclesAndEndsAfterItsShake()
    {
        QuietLevel();
        Transform camera = Camera.main.transform;
        Vector3 cameraPos = camera.localPosition;
        // At 9 energy Space changes nothing, while at 41 the breath starts and energy then reads
        // 40.
        Dragon.Player_Energy(9, true);
        Press(KeyCode.Space);
        Assert.False(Dragon.breath.activeSelf);
        Assert.Equal(9, Dragon.p_currentEnergy);

        Dragon.Player_Energy(41, true);
        Press(KeyCode.Space);
        Assert.True(Dragon.breath.activeSelf);
        Assert.Equal(40, Dragon.p_currentEnergy);
        // A rock at x = 2 is gone 18 frames later, paying 5 points, with a sound and a camera
        // shake.
        GameObject rock = Spawn("Rock", 2, 0);
        Run(0.3f);
        Assert.False(rock.activeSelf);
        Assert.Equal(5, Dragon.p_currentScore);
        Assert.NotNull(Active("Obstacle_Audio(Clone)"));
        Assert.True(Dragon.breath.GetComponent<DragonB_Player>().source.isPlaying);
        Assert.NotEqual(cameraPos, camera.localPosition);

        // The shake ends with the breath, and the camera is back at exactly its start.
        Run(1.6f);
        Assert.False(Dragon.breath.activeSelf);
        Assert.Equal(cameraPos, camera.localPosition);
    }

    [Fact]
    public void PatternsSpawnFoodAndObstaclesButNotDuringABossFight()
    {
        Load("Level_1");
        bool food = false, obstacle = false;
        // The |= flags remember earlier frames, so the food and the obstacle need not appear
        // together.
        RunUntil(() =>
        {
            food |= Engine.Objects.Any(o => o.name.StartsWith("Food_") && o.name.EndsWith("(Clone)"));
            obstacle |= Engine.Objects.Any(o => o.name == "Rock(Clone)" || o.name == "Log(Clone)");
            return food && obstacle;
        }, 4);

        RunUntil(() => UI_Gameplay.Instance.stopCounting, 5);
        Assert.False(M_Spawner.Instance.isSpawn);
        Run(3.1f, true);
        Assert.All(M_Spawner.Instance.patterns, _pattern => Assert.False(_pattern.activeSelf));
    }

    [Fact]
    public void EatenFoodAppliesItsEffectPlaysItsSoundAndGoesBack()
    {
        QuietLevel();
        // Health drops to 2, and _survive is false so nothing refills it. Food_0 restores 3 hearts
        // and leaves energy at 20.
        Dragon.Decrease_Health(1);
        GameObject food = Spawn("Food_0", -5, 0);
        RunUntil(() => !food.activeSelf, 1, false);
        Assert.Equal(3, Dragon.p_currentHealth);
        Assert.Equal(20, Dragon.p_currentEnergy);
        Assert.NotNull(Active("Food_Audio(Clone)"));
    }

    [Fact]
    public void ObstacleHitTakesAHeartAndOneThatLeavesPaysItsFreePoints()
    {
        QuietLevel();
        Transform camera = Camera.main.transform;
        Vector3 cameraPos = camera.localPosition;
        GameObject hit = Spawn("Rock", -5, 0);
        GameObject missed = Spawn("Log", 9.5f, 1.5f);
        RunUntil(() => !hit.activeSelf, 1, false);
        Assert.Equal(2, Dragon.p_currentHealth);
        Assert.NotEqual(cameraPos, camera.localPosition);
        // A hit pays nothing. The log on lane 1.5 passes the dragon and pays 1 once it goes
        // inactive.
        Assert.Equal(0, Dragon.p_currentScore);

        Run(5f);
        Assert.False(missed.activeSelf);
        Assert.Equal(1, Dragon.p_currentScore);
        Assert.Equal(cameraPos, camera.localPosition);
    }

    [Fact]
    public void HudFollowsHeartsEnergyAndScore()
    {
        QuietLevel();
        UI_Hearts hearts = Find<UI_Hearts>();
        // Three of the first four hearts are on at the start, and the third goes off after one
        // rock hit.
        Assert.Equal(new[] { true, true, true, false }, hearts.hearts.Take(4).Select(h => h.enabled));
        Spawn("Rock", -5, 0);
        Run(1f);
        Assert.Equal(new[] { true, true, false }, hearts.hearts.Take(3).Select(h => h.enabled));

        Dragon.Player_Food_Effect(3);
        // No frame runs between these calls and the reads, so the bar and the score text are
        // updated within the calls themselves.
        Assert.Equal(25, Find<UI_Energy>().energyBar.value);
        Dragon.Player_Score(7);
        Assert.Equal("7", Find<UI_Score>().scoreText.text);
    }

    [Fact]
    public void PauseStopsTheGameAndResumesIt()
    {
        QuietLevel();
        UI_Gameplay ui = UI_Gameplay.Instance;
        Press(KeyCode.Escape);
        float progress = ui.navigator.value;
        // While paused, a full second of frames leaves the navigator progress exactly where it
        // was.
        Run(1f);
        Assert.Equal(0, Time.timeScale);
        Assert.True(ui.Pause_UI.activeSelf);
        Assert.Equal(progress, ui.navigator.value);

        Press(KeyCode.Escape);
        Assert.Equal(1, Time.timeScale);
        Assert.False(ui.Pause_UI.activeSelf);
        Click("Pause");
        Assert.Equal(0, Time.timeScale);
        Click("Resume");
        Assert.Equal(1, Time.timeScale);
        Run(1f);
        Assert.True(ui.navigator.value > progress);
    }

    [Fact]
    public void DeathStopsTheGameThenReviveAndRestartWork()
    {
        QuietLevel();
        UI_Gameplay ui = UI_Gameplay.Instance;
        Dragon.Player_Score(150);
        Dragon.Decrease_Health(2);
        Spawn("Rock", -5, 0);
        // With health at 1 the rock kills, and time stops within 0.5 s. The game-over panel still
        // needs a further second of frames.
        Run(0.5f);
        Assert.Equal(0, Time.timeScale);
        Assert.Same(Dragon.clips[1], Dragon.source.clip);
        Assert.NotNull(Active("Particle_Ember(Clone)"));
        Assert.False(ui.GameOver_UI.activeSelf);
        Run(1f);
        Assert.True(ui.GameOver_UI.activeSelf);

        Click("Revive");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(3, Dragon.p_currentHealth);
        // Revive restores 3 hearts and takes 100 off the score, so 150 becomes 50.
        Assert.Equal(50, Dragon.p_currentScore);
        Assert.False(ui.GameOver_UI.activeSelf);

        Dragon_Player first = Dragon;
        Dragon.Decrease_Health(3);
        Run(1.2f);
        Click("Restart");
        // One frame for the scene load; after it a new dragon instance starts with full health.
        Engine.Frame();
        Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
        Assert.NotSame(first, Dragon);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(3, Dragon.p_currentHealth);
    }

    [Fact]
    public void BackgroundScrollsAndLoops()
    {
        QuietLevel();
        GameObject looper = Active("Looper_2");
        float x = looper.transform.localPosition.x;
        Run(1f);
        // Looper_2 moves left 0.3 units per second, compared to two decimals.
        Assert.Equal(x - 0.3f, looper.transform.localPosition.x, 2);
        Run(5f);
        float[] xs = Enumerable.Range(0, 3).Select(i => Active("Looper_" + i).transform.localPosition.x).ToArray();
        Assert.All(xs, _x => Assert.InRange(_x, -0.5f, 1f));
        // After looping, all three stay within -0.5 to 1 and in different tenths, so they do not
        // bunch up.
        Assert.Equal(3, xs.Select(_x => Mathf.Floor(_x * 10)).Distinct().Count());
    }

    [Fact]
    public void PooledSoundsAndParticlesGoBackAfterTheirTime()
    {
        QuietLevel();
        GameObject sound = Spawn("Obstacle_Audio", 1, 1);
        GameObject particle = Spawn("Particle_Ember", 2, 1);
        Run(0.6f);
        Assert.False(sound.activeSelf);
        // The sound is back at the pool's position by 0.6 s. The particle lasts longer but is gone
        // by 1.1 s.
        Assert.Equal(M_PoolObject.Instance.transform.position, sound.transform.position);
        Assert.True(particle.activeSelf);
        Run(0.5f);
        Assert.False(particle.activeSelf);
    }

    [Fact]
    public void LevelEndShowsTheEndImageSavesTheRewardsAndShowsTheEndScreen()
    {
        Load("Level_1");
        UI_Gameplay ui = UI_Gameplay.Instance;
        RunUntil(() => ui.End_UI.activeSelf, 70);
        Run(1f);

        Assert.Equal(0, Time.timeScale);
        Assert.Contains(Enumerable.Range(0, 3), i => Active("Looper_" + i).GetComponent<SpriteRenderer>().sprite?.name == "Castle 1");
        Assert.Equal("* new foods unlocked!", ui.EndReward.text);
        Assert.True(Dragon.p_currentScore > 0);
        Assert.Equal(Dragon.p_currentScore.ToString(), ui.EndHighScore.text);
        Saves_Config_Player save = SaveFile;
        Assert.Equal(Dragon.p_currentScore, save.p_Score[0]);
        // Finishing level 0 unlocks level 1 and foods 0–5 of 12, without touching the dragons.
        Assert.Equal(new[] { true, true, false }, save.p_Level);
        Assert.Equal(Enumerable.Range(0, 12).Select(i => i < 6), save.p_Food);
        Assert.Equal(new[] { true, false, false, false }, save.p_Dragon);
    }
}

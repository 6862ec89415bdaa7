/*
 * Checks game rules directly: how M_Game.Save merges a run into the save, that the level end fires
 * only once, each food index's effect within the caps, revive's score floor and which pooled
 * object is reused.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests : Game
{
    [Fact]
    public void SaveKeepsTheBestScoreUnlocksNothingPastTheLastLevelAndTheDragonOnlyWhenEarned()
    {
        Load("Level_3");
        // Level_3 is index 2, the last level. Its score lands in slot 2 and no level is unlocked,
        // while foods 9–11 are.
        M_Game.Instance.Save(10, false);
        Saves_Config_Player save = SaveFile;
        Assert.Equal(new[] { 0, 0, 10 }, save.p_Score);
        Assert.Equal(new[] { true, false, false }, save.p_Level);
        Assert.Equal(new[] { true, true, true }, save.p_Food[9..]);
        Assert.False(save.p_Dragon[3]);

        // A lower score keeps the best, 10, and the true flag unlocks dragon 3.
        M_Game.Instance.Save(5, true);
        save = SaveFile;
        Assert.Equal(10, save.p_Score[2]);
        Assert.True(save.p_Dragon[3]);
    }

    [Fact]
    public void BackgroundEndsTheGameOnlyOnce()
    {
        Load("Level_3");
        int ends = 0;
        M_Game.Instance.End_Game_Event += () => ends++;
        RunUntil(() => UI_Gameplay.Instance.End_UI.activeSelf, 90);
        Run(1f);
        Assert.Equal(1, ends);
    }

    [Fact]
    public void FoodEffectsFollowTheirIndexWithinTheCaps()
    {
        QuietLevel();
        Dragon.Decrease_Health(2);
        // At 1 heart and 0 energy, none of these indexes changes anything.
        foreach (int none in new[] { 1, 2, 8, 10, 11, 7 })
        {
            Dragon.Player_Food_Effect(none);
        }
        Assert.Equal((1, 0f), (Dragon.p_currentHealth, Dragon.p_currentEnergy));

        // Foods 3 then 5 give 48 energy. Food 4 adds a heart and lifts energy to the 50 cap, food
        // 7 takes 10, and foods 0 and 6 bring back 3 hearts at 50.
        Dragon.Player_Food_Effect(3);
        Dragon.Player_Food_Effect(5);
        Assert.Equal((1, 48f), (Dragon.p_currentHealth, Dragon.p_currentEnergy));
        Dragon.Player_Food_Effect(4);
        Assert.Equal((2, 50f), (Dragon.p_currentHealth, Dragon.p_currentEnergy));
        Dragon.Player_Food_Effect(7);
        Assert.Equal(40, Dragon.p_currentEnergy);
        Dragon.Player_Food_Effect(0);
        Dragon.Player_Food_Effect(6);
        Assert.Equal((3, 50f), (Dragon.p_currentHealth, Dragon.p_currentEnergy));
        Dragon.Decrease_Health(2);
        Dragon.Player_Energy(50, false);
        // Food 9 brings health from 1 back to 3, with energy held at 50.
        Dragon.Player_Food_Effect(9);
        Assert.Equal((3, 50f), (Dragon.p_currentHealth, Dragon.p_currentEnergy));
    }

    [Fact]
    public void ReviveFloorsTheScoreAtZero()
    {
        QuietLevel();
        Dragon.Player_Score(30);
        // Revive takes up to 100 off the score, so 30 floors at 0.
        Dragon.Player_Revive();
        Assert.Equal(0, Dragon.p_currentScore);
    }

    [Fact]
    public void PoolReusesTheNextObjectWhenTheFrontIsStillActive()
    {
        QuietLevel();
        GameObject[] foods = Enumerable.Range(1, 3).Select(x => Spawn("Food_0", x, 0)).ToArray();
        // Three active Food_0 sit at x 1–3. The next spawn skips the still-active front and moves
        // foods[1] to x 5, and all three stay active.
        Assert.Same(foods[1], M_PoolObject.Instance.SpawnFromPool("Food_0", new Vector3(5, 1, 0), Quaternion.identity));
        Assert.Equal(1f, foods[0].transform.position.x);
        Assert.Equal(5f, foods[1].transform.position.x);
        Assert.All(foods, _food => Assert.True(_food.activeSelf));
    }
}

/*
 * Drives the Menu scene mostly through button clicks. It covers the save written on first start
 * and an edited save read back later, and what the menu shows for a given save. It also checks
 * panel switching, carrying an equipped dragon into Level_1, the background music fade, and the
 * scene change to a level and back home.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game
{
    [Fact]
    public void FirstStartWritesTheDefaultSaveAndALaterStartLoadsIt()
    {
        Load("Menu");
        Saves_Config_Player save = SaveFile;
        Assert.Equal(new[] { true, false, false }, save.p_Level);
        Assert.Equal(new[] { true, false, false, false }, save.p_Dragon);
        // The range [..3] copies a slice, so only the first three foods are compared.
        Assert.Equal(new[] { true, true, false }, save.p_Food[..3]);

        WriteSave(_save => _save.p_Level[2] = true);
        // Engine.Reset before the reload makes the menu start over and read the edited file.
        Engine.Reset();
        Load("Menu");
        Assert.True(M_Player.Instance.saveData.p_Level[2]);
    }

    [Fact]
    public void MenuShowsLocksScoresDragonStatsAndFoods()
    {
        WriteSave(_save => _save.p_Score[0] = 42);
        Load("Menu");
        UI_Menu menu = Find<UI_Menu>();

        // This save owns only level 0, dragon 0 and foods 0–1, so the rest show as locked or
        // unknown.
        Assert.False(menu.PlayButtons[1].GetComponent<Button>().interactable);
        Assert.Equal("Locked", menu.PlayButtons[1].GetComponentInChildren<Text>().text);
        Assert.True(menu.PlayButtons[0].GetComponent<Button>().interactable);
        Assert.Equal("42", menu.ScoreTexts[0].text);
        // The default dragon's stats read 3 and 50, which matches its 3 hearts in the level tests
        // and the 50 energy cap in the rules tests.
        Assert.Equal(":  3\n:  50", menu.StatsTexts[0].text);
        Assert.False(menu.equipButtons[1].interactable);
        Assert.Equal("Locked", menu.equipButtons[1].GetComponentInChildren<Text>().text);
        Assert.True(menu.foodsImage[1].enabled);
        Assert.False(menu.foodsImage[2].enabled);
        Assert.Equal("Unknown", menu.foods[2].GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void PanelsOpenCloseAndSwitchAndIgnoreUnknownNumbers()
    {
        Load("Menu");
        UI_Menu menu = Find<UI_Menu>();

        Click("Start");
        Assert.True(menu.StartMenu.activeSelf);
        Click("Collection");
        Assert.False(menu.StartMenu.activeSelf);
        Assert.True(menu.CollectionMenu.activeSelf);
        Click("Dragons");
        Assert.True(menu.CollectionDragon.activeSelf);
        Assert.False(menu.CollectionFood.activeSelf);

        // ChooseCollection(2) and CloseButton(3) change nothing, so the dragon page and the
        // collection stay open.
        menu.ChooseCollection(2);
        menu.CloseButton(3);
        Assert.True(menu.CollectionDragon.activeSelf);
        Assert.True(menu.CollectionMenu.activeSelf);

        Click("Close");
        Assert.False(menu.CollectionMenu.activeSelf);
        Click("Credit");
        Assert.True(menu.CreditMenu.activeSelf);
        Click("Close");
        Assert.False(menu.CreditMenu.activeSelf);
    }

    [Fact]
    public void EquippedDragonIsPlayedInTheNextLevel()
    {
        WriteSave(_save => _save.p_Dragon[2] = true);
        Load("Menu");
        Click("Collection");
        Click("Dragons");
        Click("Equip_2");
        Click("Start");
        Click("Level_1");
        // The 1.2 s wait covers the delayed scene load. The level's dragon then takes all its
        // values from dragons[2].
        Run(1.2f);

        Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
        SO_Dragon moss = Assets.dragons[2];
        Assert.Same(moss, Dragon.stat);
        Assert.Equal(100, Dragon.p_maxEnergy);
        Assert.Equal(5, Dragon.p_maxHealth);
        Assert.Same(moss.d_Image, Dragon.sprite.sprite);
        Assert.Same(moss.d_Controller, Dragon.anim.runtimeAnimatorController);
        Assert.Same(moss.d_BreathController, Dragon.breathAnim.runtimeAnimatorController);
    }

    [Fact]
    public void MusicStartsClicksSoundAndPrePlayFadesToTheNextTrack()
    {
        Load("Menu");
        M_Audio audio = M_Audio.Instance;
        Assert.Equal("Menu_BGM", audio.BGMSource.clip.name);
        Assert.True(audio.BGMSource.isPlaying);

        Click("Start");
        Assert.Equal("Click", audio.SFXSource.clip.name);
        Assert.True(audio.SFXSource.isPlaying);

        audio.PrePlay("Level2_BGM");
        // After 0.5 s the old clip plays at 0.05–0.15. By 1.5 s the new clip has started below
        // 0.05, and 5 s later it is back to 0.2.
        Run(0.5f);
        Assert.InRange(audio.BGMSource.volume, 0.05f, 0.15f);
        Assert.Equal("Menu_BGM", audio.BGMSource.clip.name);
        Run(1f);
        Assert.Equal("Level2_BGM", audio.BGMSource.clip.name);
        Assert.InRange(audio.BGMSource.volume, 0f, 0.05f);
        Run(5f);
        Assert.Equal(0.2f, audio.BGMSource.volume);
    }

    [Fact]
    public void PlayLoadsTheLevelAndHomeFromThePauseScreenComesBack()
    {
        Load("Menu");
        Click("Start");
        Click("Level_1");
        // The level loads between 0.9 s and 1.2 s after the click, and currentLevel counts from 0.
        Run(0.9f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Run(0.3f);
        Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
        Assert.Equal(0, M_Game.Instance.currentLevel);
        Run(1.5f);
        Assert.Equal("Level1_BGM", M_Audio.Instance.BGMSource.clip.name);

        Press(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Click("Home");
        // Home also puts timeScale back to 1 for the menu.
        Run(1.2f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
        Assert.NotNull(Active("Start"));
    }
}

/*
 * Builds, in the static constructor, the assets the scenes share. It makes four dragons, twelve
 * foods, three levels, one monster and three animator controllers, all in code. The constructor
 * gives each dragon, food and level its stats from its array index, so the index picks its numbers
 * and its unlocks. It also gives the loading and breath controllers named events, each with a time
 * and some with an argument. Scenes reads these arrays to wire objects and prefabs, so names and
 * indices here must agree with the tags and scene names used there.
 */
using UnityEngine;

/// <summary>
/// The shared assets of the scenes: dragons, foods, the monster, levels, blank placeholder sprites
/// and clips, and the animation controllers with their events.
/// </summary>
public static class Assets
{
    /// <summary>
    /// Index i names foods[i]; Scenes also uses these names for the food sprites and menu labels,
    /// so the array needs exactly foods.Length entries or the constructor goes out of range.
    /// </summary>
    public static readonly string[] FoodNames = { "Apple", "Bread", "Cheese", "Berry", "Fish", "Honey", "Meat", "Mushroom", "Pepper", "Golden Egg", "Carrot", "Pie" };
    /// <summary>
    /// Entry 0 is the menu track and entry i + 1 belongs to level i; the loading events below and
    /// M_Audio's sound list both use these strings.
    /// </summary>
    public static readonly string[] Music = { "Menu_BGM", "Level1_BGM", "Level2_BGM", "Level3_BGM" };

    public static readonly SO_Dragon[] dragons = new SO_Dragon[4];
    public static readonly SO_Food[] foods = new SO_Food[12];
    public static readonly LevelInfo[] levels = new LevelInfo[3];
    public static readonly SO_Monsters monster = ScriptableObject.CreateInstance<SO_Monsters>();
    public static readonly RuntimeAnimatorController loading = new RuntimeAnimatorController { name = "Loading" };
    public static readonly RuntimeAnimatorController breath = new RuntimeAnimatorController { name = "Breath" };
    public static readonly RuntimeAnimatorController plain = new RuntimeAnimatorController { name = "Plain" };

    static Assets()
    {
        string[] dragonNames = { "Ember", "Frost", "Moss", "Gold" };
        for (int i = 0; i < dragons.Length; i++)
        {
            dragons[i] = ScriptableObject.CreateInstance<SO_Dragon>();
            dragons[i].d_Name = dragonNames[i];
            dragons[i].d_StartingHealth = 3;
            // Each dragon is stronger than the one before it: Moss (i = 2) gets max health 5 and
            // max energy 100, and every dragon starts at health 3.
            dragons[i].d_MaxHealth = 3 + i;
            dragons[i].d_MaxEnergy = 50 + 25 * i;
            dragons[i].d_Controller = plain;
            dragons[i].d_BreathController = breath;
            dragons[i].d_ParticleTag = "Particle_" + dragonNames[i];
            dragons[i].d_Image = Blank(dragonNames[i]);
            dragons[i].d_AI_SkillTag = "Fireball";
        }

        // f_IndexStatus follows the food's index, so the foods cover every case of the effects.
        for (int i = 0; i < foods.Length; i++)
        {
            foods[i] = ScriptableObject.CreateInstance<SO_Food>();
            foods[i].f_Name = FoodNames[i];
            foods[i].f_IndexStatus = i;
            // Indices 0 to 5 are common, 6 to 8 and 10 to 11 rare, and 9 (Golden Egg) myth, so
            // each food has exactly one rarity flag set.
            foods[i].f_Common = i < 6;
            foods[i].f_Rare = i >= 6 && i != 9;
            foods[i].f_Myth = i == 9;
        }

        for (int i = 0; i < levels.Length; i++)
        {
            // Levels grow 4 units longer each: 20, 24, 28. unlockedDragonIdx is also an index into
            // dragons in Scenes.Boss, so each level's i + 1 must stay below the dragon count.
            // Foods 0 and 1 are in no level's unlock list.
            levels[i] = new LevelInfo
            {
                levelName = "Level " + (i + 1),
                levelLength = 20 + 4 * i,
                boss1Pos = 25,
                boss2Pos = 75,
                boss1Dur = 10,
                boss2Dur = 10,
                unlockedFoodIdx = i == 0 ? new[] { 2, 3, 4, 5 } : i == 1 ? new[] { 6, 7, 8 } : new[] { 9, 10, 11 },
                unlockedDragonIdx = i + 1
            };
            // Every level's loading clip gets two events: music at 0.2 and a scene change at 1.
            // The scene name must match the one Scenes.Register builds, "Level_" plus the 1-based
            // number.
            loading.AddEvent("Loading_" + (i + 1), 0.2f, "PrePlay", Music[i + 1]);
            loading.AddEvent("Loading_" + (i + 1), 1f, "ChangeScene", "Level_" + (i + 1));
        }
        loading.AddEvent("Loading_Menu", 0.2f, "PrePlay", Music[0]);
        loading.AddEvent("Loading_Menu", 1f, "ChangeScene", "Menu");

        // The camera shake lasts 1.5 s, so the breath ends after it.
        breath.AddEvent("Breath", 0.1f, "SoundTrigger");
        breath.AddEvent("Breath", 0.2f, "CameraTrigger");
        breath.AddEvent("Breath", 1.8f, "EndTrigger");

        monster.mo_Name = "Golem";
        monster.mo_Health = 6;
        monster.mo_SkillTag = "Rock_Shot";
        monster.mo_Controller = plain;
    }

    public static Sprite Blank(string _name)
    {
        // The sprite carries only a name, and that name is what Program.Show prints.
        return new Sprite { name = _name };
    }

    public static AudioClip Clip(string _name)
    {
        return new AudioClip { name = _name };
    }
}

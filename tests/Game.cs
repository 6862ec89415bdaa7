/*
 * Base for every test class: each test starts from a reset engine, with its own temporary save
 * folder and a fixed random seed, and Dispose resets the engine again and deletes that folder. The
 * helpers step the game at 60 frames per simulated second. RunUntil polls its condition before
 * each frame under a time limit, and Press holds a key in Engine.Held. Tests share static state
 * through Engine and the Instance singletons, so parallelization is off for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from nothing on the example's own scenes, with the save in a folder of its own.
/// </summary>
public abstract class Game : IDisposable
{
    /// <summary>
    /// Each instance gets a new GUID, and xUnit builds a new instance for every test, so no two
    /// tests share a save folder.
    /// </summary>
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "dragon-tests-" + Guid.NewGuid().ToString("N"));

    protected Game()
    {
        Engine.Reset();
        Application.dataPath = folder;
        Scenes.Register();
        // A fixed seed makes random spawning repeat the same way on every run.
        UnityEngine.Random.InitState(11);
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
    }

    protected string SavePath => Path.Combine(folder, "Saves", "Save.json");

    protected Saves_Config_Player SaveFile => JsonUtility.FromJson<Saves_Config_Player>(File.ReadAllText(SavePath));

    protected void WriteSave(Action<Saves_Config_Player> _change)
    {
        var save = new Saves_Config_Player();
        // This matches the save a first start writes: the first dragon, the first level and the
        // first two foods are owned.
        save.p_Dragon[0] = save.p_Level[0] = save.p_Food[0] = save.p_Food[1] = true;
        _change(save);
        Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
        File.WriteAllText(SavePath, JsonUtility.ToJson(save));
    }

    protected static void Load(string _scene)
    {
        SceneManager.LoadScene(_scene);
        // Unity finishes LoadScene on the next frame, so one frame runs before the test looks at
        // the scene.
        Engine.Frame();
    }

    //A level where nothing spawns unless the test spawns it
    protected static void QuietLevel()
    {
        Load("Level_1");
        M_Spawner.Instance.isSpawn = false;
        Run(1.1f);
    }

    protected static void Run(float _seconds, bool _survive = false)
    {
        // Frames = round(seconds × 60), so 0.5 gives 30 and 1.1 gives 66.
        for (int i = 0; i < Math.Round(_seconds * 60); i++)
        {
            if (_survive)
            {
                Dragon_Player.Instance.Player_Health(9);
            }
            Engine.Frame();
        }
    }

    protected static void RunUntil(Func<bool> _done, float _maxSeconds, bool _survive = true)
    {
        for (int i = 0; !_done(); i++)
        {
            // A 4 s limit fails on the 241st check. A condition that is already true runs no
            // frame.
            Assert.True(i < _maxSeconds * 60, "timed out");
            Run(1f / 60, _survive);
        }
    }

    protected static void Press(KeyCode _key, int _frames = 1)
    {
        Engine.Held.Add(_key);
        Run(_frames / 60f);
        // One more frame runs after the key is removed, so the release is seen too.
        Engine.Held.Remove(_key);
        Engine.Frame();
    }

    protected static void Click(string _name) => Assert.True(Program.Click(_name));

    protected static T Find<T>() where T : UnityEngine.Object => (T)UnityEngine.Object.FindObjectsOfType(typeof(T)).First();

    protected static GameObject Active(string _name) => Engine.Objects.FirstOrDefault(o => o.name == _name);

    protected static GameObject Spawn(string _tag, float _x, float _y)
    {
        M_PoolObject.Instance.SpawnFromPool(_tag, new Vector3(_x, _y, 0), Quaternion.identity);
        // Takes the last clone named after the tag that sits at exactly _x.
        return Engine.Objects.Last(o => o.name == _tag + "(Clone)" && o.transform.position.x == _x);
    }

    protected static Dragon_Player Dragon => Dragon_Player.Instance;
}

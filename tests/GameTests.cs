/*
 * Tests the game through the same Game helpers the console host uses. Each test loads a scene with
 * Load, narrows the spawner to one prefab with Spawn, then advances time with Game.Play or typed
 * commands and asserts on positions, texts, PlayerPrefs and component flags. Load swaps
 * Console.Out for a fresh StringWriter so lines the scripts print can be checked, and it registers
 * both scene builders again. Engine, Time and PlayerPrefs are static, so values such as a stored
 * BestScore carry over from one test to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Plays the start's scenes through typed commands and frames; one class, so the tests run one at a time.
public class GameTests
{
    static GameObject Player => GameObject.Find("Player");
    static MovePlayer Move => Player.GetComponent<MovePlayer>();
    static float Z => Player.transform.position.z;
    static Spawner Spawner => GameObject.Find("SpawnGameManager").GetComponent<Spawner>();
    static GameObject[] Cars => GameObject.FindGameObjectsWithTag("Ennemi");
    /// <summary>
    /// Not rounded, so a result matches one of the whole lanes 0 to 4 only while the object stands
    /// exactly in a lane.
    /// </summary>
    static float Lane(GameObject obj) => obj.transform.position.x / 5;
    static string Text(string name) => GameObject.Find(name).GetComponent<TMPro.TextMeshProUGUI>().text;

    static List<GameObject> prefabs;
    static StringWriter printed;

    static void Load(string scene)
    {
        Console.SetOut(printed = new StringWriter());
        Game.Register();
        SceneManager.LoadScene(scene);
        // One frame sends Start to the new scripts before the tests read or change their fields.
        Game.Play(Engine.FrameTime);
        // listCar is read back by reflection after Start so Spawn can later choose among the
        // scene's own prefabs.
        if (scene == "SampleScene") prefabs = (List<GameObject>)typeof(Spawner).GetField("listCar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Spawner);
    }

    // From now on the spawner drops only this prefab of the scene's listCar, every repeatRate seconds.
    static void Spawn(string prefab, float repeatRate)
    {
        // FindAll builds a new list, so the saved prefabs stay whole and a later Spawn can pick
        // another prefab.
        Game.Set(Spawner, "listCar", prefabs.FindAll(p => p.name == prefab));
        Game.Set(Spawner, "repeatRate", repeatRate);
    }

    static void MoveTo(float lane)
    {
        // Steps are counted in step rather than read back from the player, so the loop ends after
        // one command per lane. For example, from lane 2 to lane 4 it sends "right" twice.
        for (float step = Lane(Player); step != lane; step += Math.Sign(lane - step)) Game.Command(lane > step ? "right" : "left");
    }

    [Fact]
    public void MainMenuOptionsResetAndQuit()
    {
        Load("StartScene");
        var main = GameObject.Find("MainMenuCanvas").GetComponent<Canvas>();
        var options = GameObject.Find("OptionsCanvas").GetComponent<Canvas>();
        Assert.True(main.enabled && !options.enabled);
        Assert.Contains("does nothing", Game.Command("fly"));
        // "reset" only works on the options screen, so on the main menu it is refused.
        Assert.Contains("does nothing", Game.Command("reset"));
        Game.Command("options");
        Assert.True(!main.enabled && options.enabled);
        PlayerPrefs.SetInt("BestScore", 7);
        Game.Command("reset");
        Assert.Equal(0, PlayerPrefs.GetInt("BestScore"));
        Game.Command("back");
        Assert.True(main.enabled && !options.enabled);
        Game.Command("quit");
        Assert.Contains("push Quit", printed.ToString());
        Assert.True(Application.quitting);
    }

    [Fact]
    public void StartRunsForwardAndChangesLanesUpToTheEdges()
    {
        Load("StartScene");
        Game.Command("start");
        Assert.Contains("push startButton", printed.ToString());
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        Spawn("Car", 1000);
        float z = Z;
        Game.Command("wait", "1");
        // One second at the forward speed measured here, 20 units per second, adds 20 to z,
        // compared to three decimals.
        Assert.Equal(z + 20, Z, 3);
        Assert.Equal(1, Player.GetComponent<Animator>().values["Speed_f"]);
        // The player starts in lane 2 at x 10, so three steps right stop at x 20 and five steps
        // left stop at x 0: the lanes are clamped at both edges.
        for (int i = 0; i < 3; i++) Game.Command("right");
        Assert.Equal(20, Player.transform.position.x);
        for (int i = 0; i < 5; i++) Game.Command("left");
        Assert.Equal(0, Player.transform.position.x);
    }

    [Fact]
    public void SpawnerDropsPrefabsInLanesNeverTheSameTwiceInARow()
    {
        Load("SampleScene");
        Spawn("Car", 0.25f);
        Game.Play(2.9f);
        // FindGameObjectsWithTag keeps the scene's creation order, so neighbouring entries are
        // consecutive spawns, which is what the no-repeat check compares.
        var lanes = Cars.Select(Lane).ToList();
        Assert.True(lanes.Count > 5);
        Assert.All(lanes, lane => Assert.Contains(lane, new float[] { 0, 1, 2, 3, 4 }));
        Assert.All(lanes.Skip(1).Zip(lanes), pair => Assert.NotEqual(pair.First, pair.Second));
        Assert.All(Cars, car => Assert.Null(car.transform.parent));
        Spawner.makeSpawnedChildOfSpawner = true;
        Game.Play(0.25f);
        // After the flag is set, a new spawn is parented to the spawner.
        Assert.Same(Spawner.transform, Cars.Last().transform.parent);
    }

    [Fact]
    public void SpawnerKeepsAheadAndSpeedsCanBeSet()
    {
        Load("SampleScene");
        Spawn("Car", 1000);
        var spawner = Spawner.transform;
        float gap = spawner.position.z - Z;
        Game.Play(1);
        Assert.Equal(gap, spawner.position.z - Z, 3);
        // A negative speed leaves the forward speed at 20, as the next assertion shows, while
        // setSpeed(10) halves it.
        Move.setSpeed(-5);
        float z = Z;
        Game.Play(1);
        Assert.Equal(z + 20, Z, 3);
        Move.setSpeed(10);
        spawner.GetComponent<AutoFrontMovement>().SetSpeed(40);
        (z, gap) = (Z, spawner.position.z);
        Game.Play(1);
        Assert.Equal(z + 10, Z, 3);
        Assert.Equal(gap + 40, spawner.position.z, 3);
    }

    [Fact]
    public void FloorMovesUpWhenThePlayerPassesSolAndCamerasFollow()
    {
        Load("SampleScene");
        Spawn("Car", 1000);
        var sol = GameObject.Find("Sol").transform;
        float first = sol.position.z;
        // At 20 units per second, this plays until the player is half a second past Sol's first z.
        Game.Play(first / 20 + 0.5f);
        Assert.Equal(first, GameObject.Find("Floor").transform.position.z);
        Assert.True(sol.position.z > Z);
        Assert.Equal(0, Player.transform.position.y);

        Game.Command("right");
        var position = Player.transform.position;
        var detector = GameObject.Find("countDetector");
        Assert.Equal(position + detector.GetComponent<FollowPlayer>().offset, detector.transform.position);
        var camera = GameObject.Find("Main Camera");
        var offset = camera.GetComponent<FollowPlayerOnlyInOneDirection>().offset;
        // The camera's x stays 0 while the player moves sideways; only its y and z follow the
        // offset.
        Assert.Equal(new Vector3(0, offset.y, position.z + offset.z), camera.transform.position);
    }

    [Fact]
    public void AvoidedCarsScoreAndAHitEndsTheGame()
    {
        PlayerPrefs.SetInt("BestScore", 0);
        Load("SampleScene");
        // Two cars come at 1.5 s and 3 s before the long repeat rate stops spawning; standing in
        // the second car's lane lets the first pass the detector for a score of 1, and the second
        // strikes the player.
        Spawn("Car", 1.5f);
        Game.Play(3.1f);
        Game.Set(Spawner, "repeatRate", 1000f);
        MoveTo(Lane(Cars[1]));
        Game.Play(2);
        Assert.Equal("1", Text("Score"));
        Assert.Equal("0", Text("BestScore"));
        Assert.False(Move.getIsStriked());

        Game.Play(1);
        Assert.True(Move.getIsStriked());
        Assert.Equal(0, Player.GetComponent<Animator>().values["Speed_f"]);
        var audio = Player.GetComponent<AudioSource>();
        Assert.True(audio.isPlaying && audio.clip.name == "hit");
        var particles = Player.GetComponentInChildren<ParticleSystem>();
        Assert.True(particles.isPlaying);
        Player.GetComponentInChildren<ManageParticleSystem>().StopParticleSystem();
        Assert.False(particles.isPlaying);
        Assert.False(Move.getDead());
        Assert.Null(GameObject.Find("EndMessage"));
        // A car that reaches the detector once the player is struck scores nothing.
        GameObject.Find("countDetector").GetComponent<FollowPlayer>().offset = new Vector3(0, 0, 1);

        Game.Play(2);
        Assert.Equal("1", Text("Score"));
        Assert.True(Move.getDead());
        Assert.Equal(0, Time.timeScale);
        Assert.All(new[] { "EndMessage", "Button", "ButtonBackMainMenu" }, name => Assert.NotNull(GameObject.Find(name)));
        Assert.Equal(1, PlayerPrefs.GetInt("BestScore"));
        // Only the car that struck the player is left.
        Assert.Single(Cars);
        PlayerPrefs.SetInt("BestScore", 5);
        // BestScore is shown from PlayerPrefs again within a quarter second, so the text becomes
        // 5.
        Game.Play(0.25f);
        Assert.Equal("5", Text("BestScore"));
    }

    [Fact]
    public void RestartOrBackToTheMenuAfterTheGameIsOver()
    {
        Load("SampleScene");
        Spawn("Car", 0.5f);
        Game.Play(6);
        Assert.Contains("game over", Game.Status());
        var manager = GameObject.Find("SpawnGameManager").GetComponent<ScoreManagerSingleton>();
        // Restart is called directly while the game is over; afterwards Instance is a different
        // ScoreManagerSingleton on the same object, and it stays the same across reads.
        manager.Restart();
        Assert.Equal(1, Time.timeScale);
        Move.RestartPlayer();
        Assert.False(Move.getIsStriked() || Move.getDead());
        var instance = ScoreManagerSingleton.Instance;
        Assert.NotSame(manager, instance);
        Assert.Same(manager.gameObject, instance.gameObject);
        Assert.Same(instance, ScoreManagerSingleton.Instance);

        Game.Command("restart");
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        Assert.True(Z < 10 && Time.timeScale == 1);
        Spawn("Car", 0.5f);
        Game.Play(6);
        Game.Command("menu");
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void InvincibilityOutlastsACarHitAndAPause()
    {
        Load("SampleScene");
        Spawn("BonusInvincibility", 1.5f);
        // The bonus drops first and the car comes 1.5 s later; then spawning is stopped.
        Game.Play(1.6f);
        Spawn("Car", 1.5f);
        Game.Play(1.5f);
        Game.Set(Spawner, "repeatRate", 1000f);
        var bonus = GameObject.Find("BonusInvincibility(Clone)");
        Game.Play(1.5f);
        Assert.Same(bonus, GameObject.Find("BonusInvincibility(Clone)"));
        Assert.False(bonus.GetComponent<MeshRenderer>().enabled);
        Assert.True(bonus.GetComponentInChildren<ParticleSystem>().isPlaying && bonus.GetComponent<AudioSource>().isPlaying);
        var body = Player.GetComponent<Rigidbody>();
        var mesh = GameObject.Find("Bonus_Invincibility_Mesh_Visualiser").GetComponent<SkinnedMeshRenderer>();
        // While invincible, the player's mass is 10000 and the visualiser is on; both return to 80
        // and off when it ends.
        Assert.True(body.mass == 10000 && mesh.enabled);

        MoveTo(Lane(Cars[0]));
        Game.Play(0.75f);
        // A bonus passing the detector goes 0.5 s later, before its own 2 s.
        Assert.Null(GameObject.Find("BonusInvincibility(Clone)"));
        Game.Play(0.5f);
        Assert.Equal("hit", Player.GetComponent<AudioSource>().clip.name);
        Assert.False(Move.getIsStriked());
        Assert.False(Player.GetComponentInChildren<ParticleSystem>().isPlaying);

        // While paused, timeScale is 0, so the stub's Time.time stops and the bonus's timed wait
        // does not run out; the player neither moves nor loses invincibility over the 5 s.
        Game.Command("pause");
        float z = Z;
        Game.Command("wait", "5");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(z, Z);
        Assert.Equal(10000, body.mass);
        Game.Command("pause");
        Game.Command("wait", "2.5");
        Assert.True(Z > z + 40);
        Assert.True(body.mass == 80 && !mesh.enabled && !Player.GetComponent<BonusManager>().getInvincible());
    }

    [Fact]
    public void JumperLetsAGroundedPlayerJumpOverACar()
    {
        Load("SampleScene");
        Spawn("BonusJumper", 1.5f);
        // Without the jumper bonus a jump does not lift the player.
        Game.Command("jump");
        Assert.Equal(0, Player.transform.position.y);
        Game.Play(1.35f);
        Spawn("Car", 1.5f);
        Game.Play(1.5f);
        Game.Set(Spawner, "repeatRate", 1000f);
        var car = Cars[0];
        Game.Play(1.4f);
        Assert.True(GameObject.Find("Bonus_Jumper_Mesh_Visualiser").GetComponent<SkinnedMeshRenderer>().enabled);

        MoveTo(Lane(car));
        // At 20 units per second, this plays until the car is 10 units ahead of the player.
        Game.Play((car.transform.position.z - 10 - Z) / 20);
        Game.Command("jump");
        float height = Player.transform.position.y;
        Assert.True(height > 1);
        Assert.Equal("jump", Player.GetComponent<AudioSource>().clip.name);
        Assert.Equal(1, Player.GetComponent<Animator>().values["Jump_trig"]);
        Game.Command("jump");
        Game.Play(2);
        Assert.Equal(0, Player.transform.position.y);
        Assert.True(Z > car.transform.position.z && !Move.getIsStriked());

        // The jump is as high when invincible.
        Player.GetComponent<BonusManager>().invincible();
        Game.Command("jump");
        Assert.Equal(height, Player.transform.position.y, 3);
    }
}

// The start: does the host's part on the engine stand-in of stubs/. It builds StartScene and SampleScene in code,
// loads StartScene and plays from commands typed one a line, printing after each what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Register must run before LoadScene: LoadScene calls the builder it finds under the scene's name
// in scenesInBuild, and an unregistered name makes that dictionary lookup throw.
Game.Register();
SceneManager.LoadScene("StartScene");
// The first Frame sends Start to every new script, so playing CommandTime here lets the scene's
// scripts set up before the first status line is printed.
Game.Play(Game.CommandTime);
Console.WriteLine(Game.Status());
// Reading stops at the end of input, where ReadLine gives null, or once Application.quitting has
// been set, for example by the main menu's quit button.
for (string line; !Application.quitting && (line = Console.ReadLine()) != null;)
{
    // Runs of spaces give no empty words, so a blank line yields no words and is skipped; only the
    // first two words count, and ElementAtOrDefault passes null when there is no argument.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length > 0) Console.WriteLine(Game.Command(words[0], words.ElementAtOrDefault(1)));
}

public static class Game
{
    /// <summary>
    /// At Engine.FrameTime of 1/64 s, a quarter second is exactly 16 frames.
    /// </summary>
    public const float CommandTime = 0.25f;

    public static void Register()
    {
        SceneManager.scenesInBuild["StartScene"] = BuildStartScene;
        SceneManager.scenesInBuild["SampleScene"] = BuildSampleScene;
    }

    // Clicks a button or performs an input action, as the screen shown allows, then plays a short while.
    public static string Command(string word, string argument = null)
    {
        // The screen is read before acting, so a word is matched against the screen on which it
        // was typed, not the one it leads to.
        string screen = Screen();
        float seconds = CommandTime;
        // The word and the screen are matched together: Click needs the button to be findable, and
        // GameObject.Find checks only the active flags, not Canvas.enabled, so these pairs are
        // what keep hidden buttons from being pressed. The game-over buttons are named "Button"
        // and "ButtonBackMainMenu" by BuildSampleScene. "wait 2.5" replaces the play time with 2.5
        // s, while a missing or unparsable argument fails TryParse and so does nothing.
        bool done = (word, screen) switch
        {
            ("start" or "options" or "quit", "main menu") or ("back" or "reset", "options") => Click(word),
            ("restart", "game over") => Click("Button"),
            ("menu", "game over") => Click("ButtonBackMainMenu"),
            ("left", "game") => Perform("Move", new Vector2(-1, 0)),
            ("right", "game") => Perform("Move", new Vector2(1, 0)),
            ("jump", "game") => Perform("Jump"),
            ("pause", "game" or "pause") => Perform("PauseGame"),
            ("wait", "game" or "pause") => float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds),
            _ => false,
        };
        // A refused command plays no frames, so no game time passes.
        if (!done) return $"'{word}' does nothing on the {screen} screen";
        Play(seconds);
        return Status();
    }

    public static void Play(float seconds)
    {
        // This counts frames rather than exact time: seconds is rounded up to whole frames, for
        // example 0.25 gives 16 frames and 0.26 gives 17. Zero or a negative value plays none, and
        // since 1/64 is exact in binary, the sum does not drift.
        for (float time = 0; time < seconds; time += Engine.FrameTime) Engine.Frame();
    }

    static bool Click(string button)
    {
        // The button must exist and be active, because Find gives null otherwise. onClick is
        // invoked directly, so the handler runs at once, before any frame is played.
        GameObject.Find(button).GetComponent<Button>().onClick();
        return true;
    }

    static bool Perform(string action, Vector2 value = default)
    {
        // Perform only records the value and the current frame count, so the action reads as
        // triggered during the next Frame played and is released after it.
        GameObject.Find("Player").GetComponent<PlayerInput>().actions[action].Perform(value);
        return true;
    }

    static string Screen()
    {
        // On StartScene, the options canvas being enabled is all that separates the options screen
        // from the main menu.
        if (SceneManager.GetActiveScene().name == "StartScene")
        {
            return GameObject.Find("OptionsCanvas").GetComponent<Canvas>().enabled ? "options" : "main menu";
        }
        // Game over is tested before pause because the game also sets timeScale to 0 when it ends,
        // as the tests check; the end message only counts while it is active, since Find skips
        // inactive objects.
        return GameObject.Find("EndMessage") != null ? "game over" : Time.timeScale == 0 ? "pause" : "game";
    }

    static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

    public static string Status()
    {
        string screen = Screen();
        if (SceneManager.GetActiveScene().name == "StartScene") return $"StartScene: {screen} canvas on";
        var player = GameObject.Find("Player");
        var position = player.transform.position;
        // The lane is x / 5 rounded: the player starts at x 10, which is lane 2, and the lanes run
        // from x 0 to 20.
        var line = $"SampleScene: lane {MathF.Round(position.x / 5)}, x {position.x:0.#} y {position.y:0.#} z {position.z:0.#}"
            + $" | Score {Text("Score")}, BestScore {Text("BestScore")} | {screen}";
        if (screen == "game over")
        {
            // Lists whichever of the two game-over buttons Find returns, that is, those that are
            // active.
            line += $": {Text("EndMessage")}, buttons " + string.Join(" and ", new[] { "Button", "ButtonBackMainMenu" }.Where(b => GameObject.Find(b) != null));
        }
        var audio = player.GetComponent<AudioSource>();
        if (audio.isPlaying) line += $" | sound {audio.clip.name}";
        // The stub's AudioSource never stops by itself, so the flag is cleared here to report each
        // sound only on the status line after it was played.
        audio.isPlaying = false; // shown once, as heard
        // The player itself has no ParticleSystem, so this finds the one on its DeathParticles
        // child.
        if (player.GetComponentInChildren<ParticleSystem>().isPlaying) line += " | particles";
        foreach (var bonus in new[] { "Invincibility", "Jumper" })
        {
            if (GameObject.Find($"Bonus_{bonus}_Mesh_Visualiser").GetComponent<SkinnedMeshRenderer>().enabled) line += $" | {bonus} on";
        }
        return line;
    }

    // Sets a script's field, as Unity's scene loader sets its [SerializeField] fields.
    public static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(script, value);

    static GameObject Child(GameObject parent, string name)
    {
        // The position is set before parenting because assigning parent does not move the child;
        // after that, moving the parent moves the child by the same offset.
        var child = new GameObject(name);
        child.transform.position = parent.transform.position;
        child.transform.parent = parent.transform;
        return child;
    }

    static void AddButton(GameObject parent, string name, Action onClick) => Child(parent, name).AddComponent<Button>().onClick = onClick;

    // A box standing on the object's position.
    static void Box(GameObject obj, Vector3 size, bool isTrigger = false)
    {
        var box = obj.AddComponent<BoxCollider>();
        // The centre is raised by half the height so the box's bottom sits at the object's y: a
        // box of height 2 at y 0 spans y 0 to 2.
        box.center = new Vector3(0, size.y / 2, 0);
        box.size = size;
        box.isTrigger = isTrigger;
    }

    static void BuildStartScene()
    {
        var menu = new GameObject("ButtonManager").AddComponent<ButtonManager>();
        var main = new GameObject("MainMenuCanvas").AddComponent<Canvas>();
        var options = new GameObject("OptionsCanvas").AddComponent<Canvas>();
        Set(menu, "mainMenuCanva", main);
        Set(menu, "optionCanva", options);
        // Each button is named after the command word, so Command can pass the word straight to
        // Click.
        AddButton(main.gameObject, "start", menu.StartGame);
        AddButton(main.gameObject, "options", menu.OptionsPush);
        AddButton(main.gameObject, "quit", menu.QuitGame);
        AddButton(options.gameObject, "back", menu.BackToMainMenuButton);
        AddButton(options.gameObject, "reset", menu.ResetTopScore);
    }

    static GameObject Bonus<T>() where T : MonoBehaviour, new()
    {
        // The object is named after the script type, so Spawn in the tests can pick a prefab by
        // names such as "BonusInvincibility".
        var bonus = new GameObject(typeof(T).Name);
        bonus.AddComponent<T>();
        Box(bonus, new Vector3(2, 2, 2), true);
        bonus.AddComponent<AudioSource>();
        bonus.AddComponent<MeshRenderer>();
        Child(bonus, "Particles").AddComponent<ParticleSystem>();
        return bonus;
    }

    static void BuildSampleScene()
    {
        var player = new GameObject("Player") { tag = "Player" };
        // x 10 puts the player in the middle lane, lane 2.
        player.transform.position = new Vector3(10, 0, 0);
        player.AddComponent<MovePlayer>();
        player.AddComponent<BonusManager>();
        var sound = player.AddComponent<SoundManager>();
        Set(sound, "myJumpSound", new AudioClip { name = "jump" });
        Set(sound, "myHitSound", new AudioClip { name = "hit" });
        player.AddComponent<AudioSource>();
        player.AddComponent<Animator>();
        Box(player, new Vector3(1, 2, 1));
        player.AddComponent<Rigidbody>().mass = 80;
        var input = player.AddComponent<PlayerInput>();
        // Only these three actions exist, matching the names Perform is called with; any other
        // name would throw on the dictionary lookup.
        foreach (var action in new[] { "Move", "Jump", "PauseGame" }) input.actions[action] = new InputAction();
        var particles = Child(player, "DeathParticles");
        particles.AddComponent<ManageParticleSystem>();
        particles.AddComponent<ParticleSystem>();
        // Status looks these two visualisers up by name to report an active bonus.
        Child(player, "Bonus_Invincibility_Mesh_Visualiser").AddComponent<SkinnedMeshRenderer>();
        Child(player, "Bonus_Jumper_Mesh_Visualiser").AddComponent<SkinnedMeshRenderer>();

        // Prefabs: kept out of the scene, only their copies play.
        var car = new GameObject("Car") { tag = "Ennemi" };
        Box(car, new Vector3(2, 2, 4));
        var prefabs = new List<GameObject> { car, Bonus<BonusInvincibility>(), Bonus<BonusJumper>() };
        // Destroy removes the prefabs and their children from the scene at once, so they get no
        // frames and are not found. Instantiate can still copy them, and each copy is a new
        // GameObject that is live.
        prefabs.ForEach(UnityEngine.Object.Destroy);

        var manager = new GameObject("SpawnGameManager");
        // The spawner starts 60 units ahead of the player along z.
        manager.transform.position = new Vector3(0, 0, 60);
        var spawner = manager.AddComponent<Spawner>();
        Set(spawner, "listCar", prefabs);
        Set(spawner, "repeatRate", 0.5f);
        manager.AddComponent<ScoreManagerSingleton>();
        manager.AddComponent<AutoFrontMovement>();

        var detector = new GameObject("countDetector");
        detector.AddComponent<countDetector>();
        // A wide trigger, 50 across and 10 high, that spans every lane; it stays 10 behind the
        // player through FollowPlayer's offset.
        Box(detector, new Vector3(50, 10, 1), true);
        var follow = detector.AddComponent<FollowPlayer>();
        follow.myPlayer = player;
        follow.offset = new Vector3(0, 0, -10);
        // Placed at once so it sits behind the player from the first frame, before FollowPlayer
        // has run.
        detector.transform.position = player.transform.position + follow.offset;

        var floor = new GameObject("Floor");
        floor.transform.position = new Vector3(10, 0, 0);
        floor.AddComponent<MoveFloor>();
        var sol = Child(floor, "Sol");
        sol.tag = "Floor";
        // With the raised centre and a height of 1, Sol's box spans y -1 to 0, so its top is the
        // ground the player stands on at y 0. It spans z -50 to 250 and x -5 to 25, which covers
        // every lane.
        sol.transform.position = new Vector3(10, -1, 100);
        Box(sol, new Vector3(30, 1, 300));

        var camera = new GameObject("Main Camera").AddComponent<FollowPlayerOnlyInOneDirection>();
        camera.myPlayer = player;
        camera.offset = new Vector3(0, 5, -10);

        var ui = new GameObject("UI");
        var gameOver = ui.AddComponent<GameOverHolder>();
        Child(ui, "Score").AddComponent<TextMeshProUGUI>();
        Child(ui, "BestScore").AddComponent<TextMeshProUGUI>();
        // Screen and Status read this object's presence among active objects as the game-over
        // state.
        Child(ui, "EndMessage").AddComponent<TextMeshProUGUI>().text = "GAME OVER";
        AddButton(ui, "Button", gameOver.RestartButton);
        AddButton(ui, "ButtonBackMainMenu", gameOver.BackToMainMenuButton);
    }
}

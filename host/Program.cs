// The host plays Unity's part: it builds each scene's objects as the scenes would, loads scene 0, runs
// frames and passes typed touches, triggers and button clicks in.
using System;
using System.Collections.Generic;
using System.IO;
using Cinemachine;
using Dreamteck.Splines;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game without Unity: it sets the screen size and ad channel from the arguments, builds
/// each scene's objects by hand when the scene manager asks, and then reads one command per input
/// line. Each command is turned into an input edge, a trigger hit on the player, or a message sent
/// to a named active object, and then frames are run. Engine, Input and Application state is static
/// and shared with the stub engine, so Run resets the quit flag and the scene hooks before it loads
/// scene 0. Bad commands print the usage line or the error message, and the loop continues.
/// </summary>
public static class Program
{
    const string usage = "commands: down | up | wait SECONDS | hit TAG | OBJECT METHOD [NUMBER]";

    // Arguments: [WIDTHxHEIGHT] [CHANNEL].
    public static void Main(string[] args) => Run(args, Console.In);

    public static void Run(string[] args, TextReader input)
    {
        // With no arguments the screen is 1080x1920; "720x1280" splits into 720 and 1280.
        var size = (args.Length > 0 ? args[0] : "1080x1920").Split('x');
        Screen.width = int.Parse(size[0]);
        Screen.height = int.Parse(size[1]);
        SDKManager.GetInstance().symbol = args.Length > 1 ? args[1] : null;
        // Run can be called more than once in one process (the tests do), so a Quit from an
        // earlier run must not end this one at once.
        Application.quitting = false;
        // Both hooks must be set before LoadScene, because LoadScene calls build straight away.
        SceneManager.build = Build;
        SceneManager.sceneLoaded = PrintFieldOfView;
        SceneManager.LoadScene(0);
        // Start is only called inside a frame, so the menu's behaviours run Start here before the
        // first command arrives.
        Engine.Frame();

        string line;
        while (!Application.quitting && (line = input.ReadLine()) != null)
        {
            // An empty or blank line leaves no words, so words[0] throws IndexOutOfRangeException
            // and the usage line is printed.
            try { Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(usage);
            }
            catch (Exception e) { Console.WriteLine((e.InnerException ?? e).Message); }
        }
    }

    // Every command but wait runs one frame after it.
    static void Command(string[] words)
    {
        switch (words[0])
        {
            case "down":
                // The edge lasts one frame: Command runs a frame at its end, and that frame clears
                // the flag.
                Input.down = true;
                break;
            case "up":
                Input.up = true;
                break;
            case "wait":
                // The seconds are converted to whole frames: "wait 1" runs 1 / 0.02 = 50 frames
                // and "wait 1.9" runs 95.
                for (int n = (int)Math.Round(float.Parse(words[1]) / Engine.frameTime); n > 0; n--) Engine.Frame();
                var player = GameObject.Find("Player");
                // The return skips the extra frame at the end of Command, so waiting runs exactly
                // the frames computed above.
                if (player != null) Console.WriteLine($"z {player.transform.position.z:0.##} progress {player.GetComponent<Player>().playerProgressBar.value:0.###}");
                return;
            case "hit":
                // The tag may contain spaces: "hit Rank Decider" gives the tag "Rank Decider".
                var tag = string.Join(' ', words[1..]);
                var other = new GameObject(tag) { tag = tag }.AddComponent<Collider>();
                Find("Player").SendMessage("OnTriggerEnter", other);
                break;
            default:
                // An optional third word is passed as an int, so "GameManager ActiveCam 2" calls
                // ActiveCam with 2.
                Find(words[0]).SendMessage(words[1], words.Length > 2 ? int.Parse(words[2]) : null);
                break;
        }
        Engine.Frame();
    }

    /// <summary>
    /// The thrown message reaches the console through the general catch in Run.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new Exception($"no active object {name}");

    /// <summary>
    /// sceneLoaded runs after every Awake in the scene, so these are the fields of view as the
    /// level's scripts left them.
    /// </summary>
    static void PrintFieldOfView(int scene)
    {
        if (scene == 0) return;
        foreach (var cam in GameManager.instance.cams)
        {
            Console.WriteLine($"{cam.name} FOV {cam.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView}");
        }
    }

    // Scene 0 is the menu; any build index from 1 up is a level.
    static void Build(int scene)
    {
        if (scene == 0)
        {
            new GameObject("MainCanvas").AddComponent<MainCanvas>();
            new GameObject("TiaoKuan").AddComponent<TiaoKuan>();
            return;
        }

        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.gameObject.AddComponent<AudioSource>();
        manager.levelCompleteSound = new AudioClip { name = "LevelCompleteSound" };
        manager.levelFailSound = new AudioClip { name = "LevelFailSound" };
        // Both cameras start at 50 and 55; a 1080x1920 screen keeps these values, as
        // CamerasFitTheScreen expects.
        manager.cams = new List<GameObject> { Camera("Cam1", 50), Camera("Cam2", 55) };
        manager.generalPanel = new GameObject("GeneralPanel");
        // The result panels start inactive, so GameObject.Find and SendMessage ignore them until
        // SetActive(true) is called.
        manager.levelCompletePanel = new GameObject("LevelCompletePanel", false);
        manager.levelFailPanel = new GameObject("LevelFailPanel", false);
        manager.popParticleEffects = new List<GameObject> { new GameObject("PopParticles1", false), new GameObject("PopParticles2", false) };

        var body = new GameObject("Player");
        body.AddComponent<SplineFollower>();
        body.AddComponent<Animator>();
        body.AddComponent<Rigidbody>();
        var player = body.AddComponent<Player>();
        player.playerProgressBar = new GameObject("ProgressBar").AddComponent<Slider>();
        player.finalPosition = new GameObject("Finish").transform;
        // With the finish at z 200, a player at z 10 shows progress 10 / 200 = 0.05.
        player.finalPosition.position = new Vector3(0, 0, 200);
        player.splash = new GameObject("Splash", false);
        player.playerParent = new GameObject("PlayerParent");
    }

    static GameObject Camera(string name, float fieldOfView)
    {
        var cam = new GameObject(name);
        cam.AddComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView = fieldOfView;
        return cam;
    }
}

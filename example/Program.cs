// The start: does the engine's part for the game scene. It builds the scene's objects in code, as
// the scene file would hold them, then reads commands from standard input, one a line, and runs
// the game at 60 frames a second of game time.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Example
{
    /// <summary>
    /// Printed for any line that fits no command form; such a line runs no frame and prints no
    /// status.
    /// </summary>
    const string Usage = "usage: wait S | tap NAME | tilt X | hit NAME box|body";

    /// <summary>
    /// The scene's manager script: the constructor fills its object references as a scene file
    /// would, and Status reads its fields.
    /// </summary>
    readonly PSceneManagement game;
    readonly Text txtScore;
    /// <summary>
    /// Both colliders sit on PlayerObj, and "hit" chooses which one takes the collision.
    /// Engine.Collide passes that collider as ContactPoint2D.otherCollider, so a script can tell a
    /// box hit from a body hit.
    /// </summary>
    readonly Collider2D box, body;

    public Example()
    {
        // Clearing first lets a second Example, as the tests make, start with an empty scene, the
        // clock at zero and PlayerPrefs read again from the file.
        Engine.Clear();
        GameObject manager = new GameObject("GameManager");
        game = manager.AddComponent<PSceneManagement>();
        manager.AddComponent<LeaderboardScript>();
        // The tests look these two sources up by their object names, so the names must stay as
        // they are.
        new GameObject("AudioSource").AddComponent<AudioSource>();
        AudioSource sfx = new GameObject("audio_sfx").AddComponent<AudioSource>();

        GameObject canvas = new GameObject("Canvas");
        // "tap NAME" finds a button by its object name, so these names are the ones the commands
        // use.
        Child("btnDrop", canvas).AddComponent<Button>();
        Child("btnRaise", canvas).AddComponent<Button>();
        Child("btnMenu", canvas).AddComponent<Button>();
        game.TextParachut = Child("txtParachut", canvas).AddComponent<Text>();

        game.Panel_GMOver = new GameObject("Panel_GMOver");
        game.Panel_GMOver.AddComponent<GameOver>();
        Child("btnOK", game.Panel_GMOver).AddComponent<Button>();
        Child("btnScore", game.Panel_GMOver).AddComponent<Button>();
        txtScore = Child("txtScore", game.Panel_GMOver).AddComponent<Text>();
        // The panel is hidden only after its children are added. Their activeInHierarchy then
        // follows the panel, so Find and Click skip btnOK and btnScore until it is shown. Turning
        // an active object inactive sends no OnEnable.
        game.Panel_GMOver.SetActive(false);

        // Status reports this parent's x position and z angle. PlayerObj and PlayerParachut are
        // its children.
        game.PlayerCollection = new GameObject("PlayerCollection");
        game.PlayerCollection.AddComponent<PlayerSFX>();
        game.PlayerObj = Child("PlayerObj", game.PlayerCollection);
        box = game.PlayerObj.AddComponent<BoxCollider2D>();
        body = game.PlayerObj.AddComponent<CircleCollider2D>();
        PlayerMan player = game.PlayerObj.AddComponent<PlayerMan>();
        player.ASoundSource = sfx;
        // PlayOneShot prints "sound: " and the clip name, so the scream shows up as "sound:
        // scream" unless the source is muted.
        player.sfx_scream = new AudioClip { name = "scream" };
        game.PlayerParachut = Child("PlayerParachut", game.PlayerCollection);
        game.PlayerParachut.transform.position = new Vector3(0, 1, 0);

        // Inactive templates, as the scene's prefabs: planes and clouds start below the screen.
        game.Plane_Left = Template("Plane_Left", -6);
        game.Plane_Left.AddComponent<Plane>().OrientLeft = true;
        game.Plane_Left.AddComponent<BoxCollider2D>();
        game.Plane_Right = Template("Plane_Right", -6);
        game.Plane_Right.AddComponent<Plane>();
        game.Plane_Right.AddComponent<BoxCollider2D>();
        game.CloudNear = Template("CloudNear", -7);
        game.CloudNear.AddComponent<Cloud>();
        game.CloudFar = Template("CloudFar", -7);
        game.CloudFar.AddComponent<Cloud>();
        game.CollectParachut = Template("CollectParachut", -5);
        // Instantiate copies the tag, so every copy of this template carries it too.
        game.CollectParachut.tag = "collectable";
        game.CollectParachut.AddComponent<ParachutCollect>();
        game.CollectParachut.AddComponent<BoxCollider2D>();
        game.LostParachut = Template("LostParachut", 0);
        game.PlayerSplashEff = Template("PlayerSplashEff", 0);
        game.Display_Score = Template("Display_Score", 3);
        game.Display_Score.AddComponent<Hider>();
        game.Display_Score.AddComponent<Text>();

        // The main camera: orthographic, size 5, portrait 9:16.
        Camera camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        // With size 5 and aspect 9/16, ViewportToWorldPoint maps viewport x 0..1 to world x
        // -2.8125..2.8125 and viewport y 0..1 to world y -5..5.
        camera.orthographicSize = 5;
        camera.aspect = 9 / 16f;
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        // Parenting makes the child's activeInHierarchy depend on its parent's.
        child.transform.parent = parent.transform;
        return child;
    }

    static GameObject Template(string name, float y)
    {
        GameObject template = new GameObject(name);
        template.transform.position = new Vector3(0, y, 0);
        // An inactive template is never given Start or Update by Frame. Instantiate copies
        // activeSelf, position and components, so each copy also starts inactive at this y.
        template.SetActive(false);
        return template;
    }

    /// <summary>
    /// Runs one command and prints the status line; false once another scene is asked for.
    /// </summary>
    public bool Run(string line)
    {
        // Repeated spaces are dropped, and an empty line gives the command "", which falls through
        // to the usage text.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        float number = 0;
        // A number counts only when the line has exactly two words. The invariant culture reads
        // "0.5" the same on any system.
        bool numeric = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        if (command == "wait" && numeric)
        {
            // Seconds are rounded to whole frames: "wait 3.1" runs 186 frames and "wait 0.0167"
            // runs 1. A zero or negative number runs none but still prints the status.
            for (int frame = (int)Math.Round(number * 60); frame > 0; frame--) Engine.Frame();
        }
        else if (command == "tilt" && numeric)
        {
            // No frame runs here; the tilt holds for every later frame until the next tilt.
            Input.acceleration = new Vector3(number, 0, 0);
        }
        else if (command == "tap" && words.Length == 2)
        {
            // Input comes before Update in the frame.
            Engine.Frame(() => GameObject.Find(words[1])?.GetComponent<Button>()?.Click());
        }
        else if (command == "hit" && words.Length == 3 && (words[2] == "box" || words[2] == "body"))
        {
            // Engine.objects keeps creation order, so the last match is the newest active copy.
            // Inactive templates never match, and if nothing matches, the frame still runs with no
            // collision.
            GameObject other = Engine.objects.LastOrDefault(obj => obj.activeInHierarchy && obj.name.StartsWith(words[1]) && obj.GetComponent<Collider2D>() != null);
            Engine.Frame(() => { if (other != null) Engine.Collide(words[2] == "box" ? box : body, other.GetComponent<Collider2D>()); });
        }
        else
        {
            Console.WriteLine(Usage);
            return true;
        }
        Console.WriteLine(Status());
        // Returns false once a scene load has been asked for, which ends the loop in Main.
        return SceneManager.requestedScene == null;
    }

    public string Status()
    {
        // The newest active score popup. When there is none, the null argument formats as an empty
        // string, giving popup="".
        GameObject popup = Engine.objects.LastOrDefault(obj => obj.activeInHierarchy && obj.name.StartsWith("Display_Score"));
        return string.Format(CultureInfo.InvariantCulture,
            "t={0:0.00} score={1} parachutes={2} spares={3} speed={4:0.00} falling={5} gameover={6} panel={7} txtScore={8} x={9:0.00} angle={10:0} planes={11} clouds={12} popup=\"{13}\"",
            Time.time, game.PlayerScore, game.TextParachut.text, game.Parachuts, game.FallSpeed, game.Falling, game.GameOver,
            game.Panel_GMOver.activeSelf, txtScore.text, game.PlayerCollection.transform.position.x,
            game.PlayerCollection.transform.eulerAngles.z, InPlay("Plane"), InPlay("Cloud"), popup?.GetComponent<Text>().text);
    }

    /// <summary>
    /// A name prefix counts both Plane_Left(Clone) and Plane_Right(Clone). Inactive templates are
    /// left out.
    /// </summary>
    static int InPlay(string name) => Engine.objects.Count(obj => obj.activeInHierarchy && obj.name.StartsWith(name));

    static void Main()
    {
        Example example = new Example();
        string line;
        // Reading stops at the end of input or when Run returns false.
        while ((line = Console.ReadLine()) != null && example.Run(line)) { }
    }
}

// The host: it does Unity's part for the game's scripts. It builds the scenes (Scenes.cs), starts in
// "Loader", runs the frames and feeds the controllers from commands read from a file or standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Sits between the input and the engine: every non-blank command line becomes a frame advance, an
/// input change, an object move or a printout of the current scene.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Engine.Output = Console.WriteLine;
        // Saved data goes under the folder named by the GAME_DATA environment variable if it is
        // set, otherwise under a "game" folder in the local application data folder. The folder is
        // created before the first scene is built.
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA")
            ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game");
        Directory.CreateDirectory(Application.persistentDataPath);
        // Scene builders are registered before Boot, which starts the game in the "Loader" scene
        // by that name.
        Scenes.Register();
        Engine.Boot("Loader");
        // With a path argument the commands come from that file; otherwise they come from standard
        // input until it ends.
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        // QuitRequested is checked before each read, so once the game asks to quit no further line
        // is read, even if the file has more.
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            // Everything from the first '#' on is a remark: "wait 2 # let it settle" runs as "wait
            // 2". A line that is blank, or only a remark, is skipped.
            int hash = line.IndexOf('#');
            if (hash >= 0) line = line.Substring(0, hash);
            line = line.Trim();
            if (line.Length == 0) continue;
            // A failing command is printed as "! line: message" and the loop goes on with the next
            // line, so one bad command does not end the run.
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("! " + line + ": " + e.Message); }
        }
        if (Engine.QuitRequested) Console.WriteLine("Application.Quit: the game ended.");
        return 0;
    }

    /// <summary>
    /// Invariant culture keeps "0.5" meaning one half whatever the machine's locale is.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Runs one command line.</summary>
    public static void Run(string line)
    {
        // The verb is split off at the first space; rest keeps the remaining text whole and parts
        // holds its words. For "press 1 Move Left", words[0] is "press", rest is "1 Move Left" and
        // parts is ["1", "Move", "Left"].
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            // Only scene and press advance one Engine.Frame themselves. Hold, release, axis,
            // place, touch and the plug commands only change state, which the next wait or frame
            // picks up.
            case "wait": Engine.Run(Number(rest)); break;
            case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(rest); Engine.Frame(); break;
            // The controller id is the first word and the action is everything after it, so "press
            // 1 Move Left" presses "Move Left" on controller 1.
            case "press": ReInput.Press(int.Parse(parts[0]), rest.Substring(parts[0].Length).Trim()); Engine.Frame(); break;
            case "hold": ReInput.Hold(int.Parse(parts[0]), rest.Substring(parts[0].Length).Trim()); break;
            case "release": ReInput.Release(int.Parse(parts[0]), rest.Substring(parts[0].Length).Trim()); break;
            case "axis":
                // The word order is controller, value, axis name: "axis 0 -0.5 Move Horizontal"
                // sets "Move Horizontal" on controller 0 to -0.5.
                ReInput.SetAxis(int.Parse(parts[0]), string.Join(" ", parts.Skip(2)), Number(parts[1]));
                break;
            case "place":
                // The last two words are x and y and everything before them is the name, with its
                // quotes stripped. So `place "Target 1" 10 -5` moves Target 1 to (10, -5), keeping
                // its z.
                GameObject placed = Find(string.Join(" ", parts.Take(parts.Length - 2)).Trim('"'));
                placed.transform.position = new Vector3(Number(parts[parts.Length - 2]), Number(parts[parts.Length - 1]), placed.transform.position.z);
                break;
            case "touch":
                // Names keeps quoted names whole, so `touch Ball "Target 1"` reaches both objects.
                // Words past the second name are ignored, and fewer than two names throw an error,
                // which Main prints.
                List<string> names = Names(rest);
                Physics2D.Touch(Find(names[0]), Find(names[1]));
                break;
            case "unplug": ReInput.Unplug(int.Parse(rest)); break;
            // plug takes the controller id first and the joystick Guid second; unplug takes only
            // the id.
            case "plug": ReInput.ConnectJoystick(new Guid(parts[1]), "Joystick", int.Parse(parts[0])); break;
            case "show":
                if (rest.Length == 0) Show(); else Show(Find(rest.Trim('"')));
                break;
            // Unknown verbs throw, and Main prints the line with the message.
            default: throw new ArgumentException("unknown command");
        }
    }

    /// <summary>Two object names, each either one word or in double quotes.</summary>
    static List<string> Names(string s)
    {
        // Walks the string once: spaces are skipped, a name starting with a quote runs to the next
        // quote and is taken without its quotes, and any other name runs to the next space. For
        // `Ball "Target 1"`, "Ball" ends at index 4, and the quoted name spans 5 to 14 and yields
        // "Target 1". A quote left open runs to the end.
        List<string> names = new List<string>();
        for (int i = 0; i < s.Length;)
        {
            if (s[i] == ' ') { i++; continue; }
            int end = s[i] == '"' ? s.IndexOf('"', i + 1) : s.IndexOf(' ', i);
            if (end < 0) end = s.Length;
            names.Add(s.Substring(s[i] == '"' ? i + 1 : i, end - i - (s[i] == '"' ? 1 : 0)));
            i = end + 1;
        }
        return names;
    }

    /// <summary>The scene object with that name or path (a/b), active or not, or "player P": the player joined with controller P.</summary>
    public static GameObject Find(string path)
    {
        string[] player = path.Split(' ');
        // "player" followed by an integer picks the PlayerController whose Player id matches. Any
        // other text goes to GameObject.Find, then to Engine.SceneObjects by full path or by a
        // path suffix starting at a '/'. So "Canvas/Timer" matches "Root/Canvas/Timer" but not
        // "MyCanvas/Timer", and the first match wins.
        GameObject found = player.Length == 2 && player[0] == "player" && int.TryParse(player[1], out int id)
            ? Players().FirstOrDefault(p => p.Player != null && p.Player.id == id)?.gameObject
            : GameObject.Find(path) ?? Engine.SceneObjects.FirstOrDefault(go => Path(go).EndsWith(path) && (Path(go) == path || Path(go).EndsWith("/" + path)));
        // A missing object, or no player with that id, throws rather than returning null.
        if (found == null) throw new ArgumentException("no object " + path);
        return found;
    }

    static IEnumerable<PlayerController> Players()
    {
        return Engine.SceneObjects.Select(g => g.GetComponent<PlayerController>()).Where(p => p != null);
    }

    static string Path(GameObject go)
    {
        // Names run from the root down, joined by '/', such as "Canvas/Timer/Face".
        return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }

    /// <summary>
    /// Only x and y are shown, with at most two decimals, as in (1.5, -31.25); z is dropped.
    /// </summary>
    static string V(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", v.x, v.y); }

    static void Show()
    {
        Console.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        GameObject selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
        Console.WriteLine("selected: " + (selected == null ? "none" : Path(selected)));
        // A TextController's layers all show its one text, so it is printed once.
        HashSet<Text> layers = new HashSet<Text>(Engine.SceneObjects.SelectMany(g => g.GetComponents<TextController>()).SelectMany(c => c.texts.Skip(1)));
        // Only objects active in the hierarchy are listed. A text must be enabled, non-empty and
        // on screen, and its line breaks print as " / ".
        foreach (GameObject go in Engine.SceneObjects.Where(g => g.activeInHierarchy))
        {
            foreach (Text text in go.GetComponents<Text>())
                if (text.enabled && !layers.Contains(text) && OnScreen(go) && !string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + Path(go) + ": " + text.text.Replace("\n", " / "));
            foreach (AudioSource audio in go.GetComponents<AudioSource>())
                if (audio.isPlaying && audio.clip != null) Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  playing {0} at {1:0.##} ({2})", audio.clip.name, audio.volume, Path(go)));
        }
        foreach (PlayerController p in Players())
        {
            // A controller with no Player prints "none" and no number; a jersey number of 0 also
            // prints no number.
            int jersey = p.Player == null ? 0 : p.JerseyNumber;
            Console.WriteLine("  player " + (p.Player == null ? "none" : p.Player.id.ToString()) + (jersey > 0 ? ", number " + jersey : "")
                + ": position " + V(p.transform.position) + ", colour " + p.sprite.color);
        }
    }

    /// <summary>Whether a text can be seen: screen UI within the 1920x1080 screen (menus are hidden by moving
    /// them off it), world objects within the camera's view, and not scaled to nothing.</summary>
    static bool OnScreen(GameObject go)
    {
        Vector3 p = go.transform.position, scale = go.transform.lossyScale;
        // A zero x or y scale in the world hides the object at once.
        if (scale.x == 0f || scale.y == 0f) return false;
        Canvas canvas = go.GetComponentInParent<Canvas>();
        // Screen-space UI counts as seen while |x| < 1000 and |y| < 600, a margin past the 960 by
        // 540 half-screen. Panels parked at x -2000 or 2900 fail this test.
        if (canvas != null && canvas.renderMode != RenderMode.WorldSpace) return Math.Abs(p.x) < 1000f && Math.Abs(p.y) < 600f;
        // The first active camera in scene order decides; without one, every world object counts
        // as seen.
        Camera camera = Engine.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        if (camera == null) return true;
        Vector3 c = camera.transform.position;
        // The half-height is the orthographic size plus 20%, and the half-width follows a 16:9
        // aspect. A size of 50 gives 60 up and down and about 106.7 left and right of the camera.
        float h = camera.orthographicSize * 1.2f;
        return Math.Abs(p.x - c.x) < h * 16f / 9f && Math.Abs(p.y - c.y) < h;
    }

    /// <summary>
    /// Unlike the scene summary, this prints every non-empty text under the object, inactive
    /// children included. It also prints velocity and gravity scale for a Rigidbody2D and the size
    /// for a Camera.
    /// </summary>
    static void Show(GameObject go)
    {
        Transform t = go.transform;
        // Rotation is the z Euler angle only, and scale is the local scale, not the world one.
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: position {1}, rotation {2:0.#}, scale {3}, {4}",
            Path(go), V(t.position), t.eulerAngles.z, V(t.localScale), go.activeInHierarchy ? "active" : "inactive"));
        Rigidbody2D body = go.GetComponent<Rigidbody2D>();
        if (body != null) Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  velocity {0}, gravity scale {1:0.##}", V(body.velocity), body.gravityScale));
        Camera camera = go.GetComponent<Camera>();
        if (camera != null) Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  camera size {0:0.##}", camera.orthographicSize));
        foreach (Text text in go.GetComponentsInChildren<Text>(true))
            if (!string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + Path(text.gameObject) + ": " + text.text.Replace("\n", " / "));
    }
}

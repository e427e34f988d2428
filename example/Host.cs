// The host, Unity's part: builds the GamePlay scene as the Unity scene holds it, runs the frames and takes the player's input as typed commands.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Unpainted bead colour; Screen prints "grey" only for a colour equal to it in all four
    /// channels, else r g b.
    /// </summary>
    static readonly Color Grey = new Color(0.3f, 0.3f, 0.3f, 1);

    /// <summary>
    /// Builds the scene, then runs one command per input line until input ends.
    /// </summary>
    static void Main()
    {
        Start();
        string line;
        while ((line = System.Console.ReadLine()) != null) Run(line);
    }

    /// <summary>
    /// build must be set before LoadScene, which calls it; the Step then runs Awake and Start so
    /// the first screen shows the set-up state.
    /// </summary>
    public static void Start()
    {
        SceneManager.build = Build;
        SceneManager.LoadScene("GamePlay");
        Engine.Step();
        System.Console.WriteLine(Screen());
    }

    // tap X Y [X Y ...], press NAME, wait SECONDS.
    public static void Run(string line)
    {
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        // Words after the command as floats, NaN where unreadable, so "tap 70 x" fails the check
        // below.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, out float n) ? n : float.NaN).ToArray();
        if (words.Length == 0) return;
        // wait adds Time.deltaTime per frame until the seconds are reached: "wait 1" runs 16
        // frames, "wait 0" none, yet still prints the screen.
        if (words[0] == "tap" && numbers.Length > 0 && numbers.Length % 2 == 0 && !numbers.Any(float.IsNaN))
        {
            // One frame per pair with the button held there, so several pairs make one stroke; the
            // last Step, released, ends it.
            for (int i = 0; i < numbers.Length; i += 2)
            {
                Input.mousePosition = new Vector3(numbers[i], numbers[i + 1], 0);
                Input.held = true;
                Engine.Step();
            }
            Input.held = false;
            Engine.Step();
        }
        else if (words[0] == "press" && words.Length == 2) Press(words[1]);
        else if (words[0] == "wait" && numbers.Length == 1 && numbers[0] >= 0)
            for (float t = 0; t < numbers[0]; t += Time.deltaTime) Engine.Step();
        else
        {
            // Bad input ends here, running no frame and printing no screen.
            System.Console.WriteLine("unknown command: " + line);
            return;
        }
        System.Console.WriteLine(Screen());
    }

    // A button can be pressed when it is shown, scaled in and interactable.
    static void Press(string name)
    {
        // A completion button at zero scale fails the filter and can't be pressed; the first
        // interactable match wins.
        Button button = Engine.objects.Where(o => o.name == name && o.activeInHierarchy && o.transform.localScale.x > 0)
            .Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null && b.interactable);
        if (button == null)
        {
            System.Console.WriteLine("no button " + name);
            return;
        }
        // Selection precedes the listeners, so one reading currentSelectedGameObject sees this
        // button.
        EventSystem.current.SetSelectedGameObject(button.gameObject);
        button.onClick.Invoke();
        Engine.Step();
    }

    /// <summary>
    /// Gives only the scene line unless both GameGenerator and GamePlayController are active;
    /// optional lines appear only while their object shows.
    /// </summary>
    public static string Screen()
    {
        List<string> lines = new List<string> { "scene " + SceneManager.scene };
        GameGenerator game = Object.FindObjectOfType<GameGenerator>();
        GamePlayController play = Object.FindObjectOfType<GamePlayController>();
        if (game == null || play == null) return lines[0];
        lines.Add("time " + game.timeCount.text);
        // Bead i sits at x 100i+70, so the first reads "bead 0 at 70 480: grey" until painted.
        for (int i = 0; i < play.Parent.childCount; i++)
        {
            Transform bead = play.Parent.GetChild(i);
            Color c = bead.GetComponent<MeshRenderer>().material.color;
            lines.Add("bead " + i + " at " + bead.position.x + " " + bead.position.y + ": " + (c.Equals(Grey) ? "grey" : c.r + " " + c.g + " " + c.b));
        }
        // Active holders only, each named by its colour button; at first "colours: Red Blue".
        lines.Add("colours: " + string.Join(" ", Enumerable.Range(0, play.Content.transform.childCount).Select(play.Content.transform.GetChild)
            .Where(t => t.gameObject.activeInHierarchy).Select(t => t.GetChild(0).gameObject.name)));
        if (game.Text.activeInHierarchy) lines.Add("hint: " + game.Text.GetComponent<Text>().text);
        if (Toast.current.text.enabled) lines.Add("toast: " + Toast.current.text.text);
        // SavedMessage is the one object Build tags Text.
        Text message = GameObject.FindGameObjectWithTag("Text").GetComponent<Text>();
        if (message.enabled) lines.Add("message: " + message.text);
        string[] shown = game.CompletionButtons.Where(b => b.transform.localScale.x > 0).Select(b => b.name).ToArray();
        if (shown.Length > 0) lines.Add("buttons: " + string.Join(" ", shown));
        ResultController result = Object.FindObjectOfType<ResultController>();
        if (result.ResultPanel.activeSelf) lines.Add("result: time " + result.TimeText.text);
        return string.Join("\n", lines);
    }

    static GameObject Make(string name, Transform parent = null)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent;
        return o;
    }

    /// <summary>
    /// A null click adds no listener; callers add theirs later.
    /// </summary>
    static GameObject MakeButton(string name, Transform parent, System.Action click)
    {
        GameObject o = Make(name, parent);
        o.AddComponent<Image>();
        o.AddComponent<Button>().onClick.AddListener(click);
        return o;
    }

    // The prefab is an asset: it stays out of the scene.
    static GameObject Prefab(GameObject o)
    {
        // Only the root leaves Engine.objects: later children such as ToastText stay listed but
        // read inactive, since activeInHierarchy climbs to an unlisted root, so nothing on it
        // wakes until instantiated.
        Engine.objects.Remove(o);
        return o;
    }

    /// <summary>
    /// Runs from every LoadScene; any other scene name builds nothing, leaving only objects kept by
    /// DontDestroyOnLoad.
    /// </summary>
    public static void Build(string scene)
    {
        if (scene != "GamePlay") return;
        Make("Main Camera").AddComponent<Camera>();
        Make("EventSystem").AddComponent<EventSystem>();

        GameGenerator game = Make("GameGenerator").AddComponent<GameGenerator>();
        game.gameObject.AddComponent<Test>();
        game.DefaultImage = Make("DefaultImage").AddComponent<SpriteRenderer>();
        Make("Inner", game.DefaultImage.transform).AddComponent<SpriteRenderer>();
        Transform completion = Make("CompletionButtons").transform;
        game.CompletionButtons = new[] { MakeButton("Share", completion, game.OnShare), MakeButton("Save", completion, game.OnSave),
            MakeButton("Rate", completion, game.OnRate), MakeButton("Next", completion, game.CompletionPanel) };
        foreach (GameObject button in game.CompletionButtons)
        {
            // Zero scale hides them while they stay active; Press and Screen test localScale.x.
            button.transform.localScale = Vector3.zero;
            Make("Icon", button.transform).AddComponent<Image>();
        }
        game.Text = Make("HintText");
        game.Text.AddComponent<Text>().text = "Pick a colour, then paint its beads";
        game.Text.SetActive(false);
        game.timeCount = Make("Timer").AddComponent<Text>();

        GamePlayController play = Make("GamePlayController").AddComponent<GamePlayController>();
        play.script = play.gameObject.AddComponent<ScreenShotTaker>();
        play.Parent = Make("Beads").transform;
        // Bead i centres at x 100i+70, y 480, its 80-wide collider reaching 40 each way: a ray at
        // 70 480 hits Bead0, one at 120 480 hits nothing.
        for (int i = 0; i < 6; i++)
        {
            GameObject bead = Make("Bead" + i, play.Parent);
            bead.transform.localPosition = new Vector3(100 * i + 70, 480, 0);
            bead.AddComponent<MeshRenderer>().material.color = Grey;
            bead.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
            // Hidden Cylinder just behind the bead; its -30 degree tilt reads back as 330.
            GameObject cylinder = Make("Cylinder", bead.transform);
            cylinder.AddComponent<MeshRenderer>().material.color = Grey;
            cylinder.transform.localPosition = new Vector3(0, 0, 0.02f);
            cylinder.transform.localEulerAngles = new Vector3(-30, 0, 0);
            cylinder.SetActive(false);
        }
        GameObject colourBar = Make("ColourBar");
        play.Content = Make("Content", colourBar.transform);
        play.ObjectToOff = new[] { colourBar };
        // Spikes takes three consecutive beads from first: Red 0 to 2, Blue 3 to 5.
        foreach ((string name, Color color, int first) in new[] { ("Red", new Color(1, 0, 0, 1), 0), ("Blue", new Color(0, 0, 1, 1), 3) })
        {
            // Its own holder under Content, the level Screen's colours line walks; the listener
            // comes after StatusController exists.
            GameObject button = MakeButton(name, Make(name + "Holder", play.Content.transform).transform, null);
            StatusController status = button.AddComponent<StatusController>();
            button.GetComponent<Image>().color = color;
            button.GetComponent<Button>().onClick.AddListener(status.OnClick);
            status.Spikes = Enumerable.Range(first, 3).Select(i => play.Parent.GetChild(i).gameObject).ToList();
        }

        Transform bar = Make("TopBar").transform;
        game.BackButton = MakeButton("Home", bar, game.OnHome);
        game.HintButton = MakeButton("Hint", bar, game.watchVideoAd);
        MakeButton("Reset", bar, play.Reset);
        game.ToastPrefab = Prefab(Make("Toast"));
        Toast toast = game.ToastPrefab.AddComponent<Toast>();
        toast.text = Make("ToastText", game.ToastPrefab.transform).AddComponent<Text>();
        toast.text.enabled = false;

        // A missing PNG under Resources/Images leaves null in its slot.
        Make("AllImages").AddComponent<AllImages>().sprites = new[] { Resources.Load<Sprite>("Images/0"), Resources.Load<Sprite>("Images/1") };
        ResultController result = Make("ResultController").AddComponent<ResultController>();
        result.ResultPanel = Make("ResultPanel", result.transform);
        result.ResultPanel.SetActive(false);
        result.TimeText = Make("ResultTime", result.ResultPanel.transform).AddComponent<Text>();
        GameObject loading = Make("LoadingCanvas");
        loading.tag = "LoadingCanvas";
        loading.AddComponent<SceneChangeController>();
        // Success must be child 0 and Click child 1, read by index in SoundSettings.Awake.
        Transform sounds = Make("SoundSettings").transform;
        sounds.gameObject.AddComponent<SoundSettings>();
        Make("Success", sounds).AddComponent<AudioSource>();
        Make("Click", sounds).AddComponent<AudioSource>();
        Ads_Script ads = Make("Ads").AddComponent<Ads_Script>();
        ads.ads = ads.gameObject.AddComponent<GoogleMobileAdsDemoScript>();
        GameObject saved = Make("SavedMessage");
        saved.tag = "Text";
        Text savedText = saved.AddComponent<Text>();
        savedText.text = "Saved to gallery";
        savedText.enabled = false;

        // Only when no active CustomAds exists, so one surviving an earlier load isn't doubled.
        if (Object.FindObjectOfType<CustomAds>() == null) Make("CustomAds").AddComponent<CustomAds>();
        for (int i = 0; i < 2; i++)
        {
            // Named "0" and "1": CustomAdHolder parses the name as its slot.
            GameObject holder = MakeButton("" + i, null, null);
            holder.AddComponent<RawImage>();
            holder.GetComponent<Button>().onClick.AddListener(holder.AddComponent<CustomAdHolder>().OnClick);
        }
        // Out of the scene, these are what Resources.Load returns for Prefabs/0 and Prefabs/1;
        // each Build replaces them.
        for (int b = 0; b < 2; b++)
            Resources.assets["Prefabs/" + b] = Prefab(Make("Board" + b)).AddComponent<Z_Variation>().gameObject;
    }
}

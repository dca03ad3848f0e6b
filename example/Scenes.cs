/*
 * Builds each scene in code instead of from a scene file. Build resets the shared roots list, runs
 * one scene's builder, then activates every recorded root. Builders make roots through Root and
 * fill them through Node, Add, Text and Inactive. Those helpers find or create objects along slash
 * paths, so a path named twice reuses one object and at most one component of each type. All field
 * assignments and button listeners are therefore in place before any component wakes.
 */
using System.Collections.Generic;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The build's scene list as the scripts load it: 0 selection, 1 fight (Xiangling), 2 fight (Zhongli),
/// 3 title. Each scene's root objects are built inactive, wired as the scene file would wire them, then
/// activated together, so every Awake sees its whole scene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Indexed by scene number. Indexes 1 and 2 both run BuildFight, and Build uses the name only
    /// for its log line.
    /// </summary>
    public static readonly string[] Names = { "Selection", "FightXiangling", "FightZhongli", "Title" };

    /// <summary>
    /// Sets the order of the selection slots and configs; indexes 1 and 3 start unselected.
    /// </summary>
    static readonly string[] slimes = { "PyroSlime", "CryoSlime", "HydroSlime", "AnemoSlime", "ElectroSlime", "DendroSlime" };

    /// <summary>
    /// Shared between Build and Root: Root records each root here, and Build activates them after
    /// the builder returns.
    /// </summary>
    static List<GameObject> roots;

    public static void Build(int index)
    {
        // A fresh list each time keeps an earlier scene's roots from being activated again.
        roots = new List<GameObject>();
        switch (index)
        {
            case 0:
                BuildSelection();
                break;
            case 1:
            case 2:
                BuildFight();
                break;
            case 3:
                BuildTitle();
                break;
            default:
                // An unknown index builds and activates nothing, and returns before Names is
                // indexed.
                Debug.LogError($"Scene {index} is not in the build");
                return;
        }
        Debug.Log($"Scene {index} {Names[index]} loaded");
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
    }

    static void BuildTitle()
    {
        GameObject canvas = Root("Canvas");
        // "." puts the component on the canvas root itself.
        TitleScreen title = Add<TitleScreen>(canvas, ".");
        title.audioSource = Add<AudioSource>(canvas, ".");
        title.audioClip = Clip("TitleStart");
        Add<Image>(canvas, "Logo");
        Text(canvas, "Logo/Text", "Slime Elements");
        title.LogoGO = Node(canvas, "Logo");
        title.canvasGroup = Add<CanvasGroup>(canvas, "FadeInOut");
        Text(canvas, "FadeInOut/Text", "Click to start");
        title.FadeInOutGO = Node(canvas, "FadeInOut");
        title.startButton = Add<Button>(canvas, "StartButton");
        // The loading bar starts empty and hidden.
        Add<Image>(canvas, "LoadingBar/Bar").fillAmount = 0;
        title.LoadingBarGO = Inactive(canvas, "LoadingBar");
    }

    static void BuildSelection()
    {
        GameObject canvas = Root("Canvas");
        DataSelectScene select = Add<DataSelectScene>(canvas, ".");
        AudioSource audio = Add<AudioSource>(canvas, ".");
        // One config per slime, in the same order as the slots.
        select.selectedConfigs = new DataSelectScene.CharacterSelectedConfig[slimes.Length];
        for (int i = 0; i < slimes.Length; i++)
        {
            string path = "Characters/" + slimes[i];
            // Each slime gets an object such as "Characters/PyroSlime" holding its selector,
            // button, avatar and labels.
            UICharacterSelect character = Add<UICharacterSelect>(canvas, path);
            character.audioSource = audio;
            character.acSelected = Clip("Selected");
            character.acDeSelected = Clip("DeSelected");
            character.acError = Clip("Error");
            // Resources.Load returns null when no sprite has that name, leaving the avatar blank.
            Add<Image>(canvas, path + "/Avatar").sprite = Resources.Load<Sprite>("Sprites/" + slimes[i] + "Avatar");
            Text(canvas, path + "/Name", slimes[i]);
            Text(canvas, path + "/Selected", "selected");
            // The default party is the one the fight uses without a selection: Pyro, Hydro, Electro, Dendro.
            character.selected = i == 1 || i == 3 ? Inactive(canvas, path + "/Selected") : Node(canvas, path + "/Selected");
            // The Button sits on the same object as the selector, so a click on the slot calls
            // CharacterClicked.
            Add<Button>(canvas, path).onClick.AddListener(character.CharacterClicked);
            // The config holds the same Selected object the selector toggles, so the two agree on
            // the party.
            select.selectedConfigs[i] = new DataSelectScene.CharacterSelectedConfig { selected = character.selected, name = slimes[i] };
        }

        UILevelSelect levels = Add<UILevelSelect>(canvas, "Levels");
        levels.audioSource = audio;
        levels.acSelected = Clip("Selected");
        levels.image = new Image[2];
        string[] levelNames = { "Xiangling", "Zhongli" };
        for (int i = 0; i < 2; i++)
        {
            // A per-iteration copy. Capturing i itself would make every listener see 2 once the
            // loop ends.
            int index = i;
            levels.image[i] = Add<Image>(canvas, "Levels/" + levelNames[i]);
            // The first level starts highlighted and the other grey.
            levels.image[i].color = i == 0 ? Color.white : new Color32(128, 128, 128, 255);
            Text(canvas, "Levels/" + levelNames[i] + "/Text", levelNames[i]);
            Add<Button>(canvas, "Levels/" + levelNames[i]).onClick.AddListener(() => levels.LevelClicked(index));
        }

        SelectSceneStartButton start = Add<SelectSceneStartButton>(canvas, "StartButton");
        start.dataSelectScene = select;
        start.uILevelSelect = levels;
        // Add returns the existing object at this path, so the audio source sits beside the start
        // component and its button.
        start.audioSource = Add<AudioSource>(canvas, "StartButton");
        start.audioSource.clip = Clip("Start");
        Text(canvas, "StartButton/Text", "Start");
        Add<Button>(canvas, "StartButton").onClick.AddListener(start.ButtonClicked);
        Add<Button>(canvas, "ExitButton").onClick.AddListener(select.QuitGame);
        Text(canvas, "ExitButton/Text", "Exit");
        start.ExitButton = Node(canvas, "ExitButton");
        Add<Image>(canvas, "LoadingScreen/LoadingBar/Bar").fillAmount = 0;
        // The loading screen is hidden until the start button shows it.
        start.LoadingScreen = Inactive(canvas, "LoadingScreen");

        // The help panel starts hidden, and the open and close buttons both point at this one
        // object.
        GameObject help = Inactive(canvas, "HelpPanel");
        Text(canvas, "HelpPanel/Text", "Pick one to four slimes and a level");
        UIEnableGOButton open = Add<UIEnableGOButton>(canvas, "HelpButton");
        open.UIGO = help;
        Add<Button>(canvas, "HelpButton").onClick.AddListener(open.ButtonClicked);
        UIDisableGOButton close = Add<UIDisableGOButton>(canvas, "HelpPanel/CloseButton");
        close.UIGO = help;
        Add<Button>(canvas, "HelpPanel/CloseButton").onClick.AddListener(close.ButtonClicked);
    }

    static void BuildFight()
    {
        GameObject cameras = Root("Cameras");
        GameManager game = Add<GameManager>(Root("GameManager"), ".");
        // Cinemachine puts the highest-priority virtual camera live, so the main camera at 10 wins
        // over the two at 9.
        game.MainCamera = Camera(cameras, "MainCamera", 10);
        game.EnemyCamera = Camera(cameras, "EnemyCamera", 9);
        game.ZhenLongCamera = Camera(cameras, "ZhenLongCamera", 9);
        Add<CharacterManager>(Root("CharacterManager"), ".");
        Add<PopupManager>(Root("PopupManager"), ".");
        Add<HitPause>(Root("HitPause"), ".");

        AudioManager audio = Add<AudioManager>(Root("AudioManager"), ".");
        // One entry per SoundEffects value, each clip loaded from Audio by the value's name.
        var effects = (AudioManager.SoundEffects[])System.Enum.GetValues(typeof(AudioManager.SoundEffects));
        audio.SoundAudioClips = new AudioManager.SoundAudioClip[effects.Length];
        for (int i = 0; i < effects.Length; i++)
        {
            audio.SoundAudioClips[i] = new AudioManager.SoundAudioClip { soundEffect = effects[i], audioClip = Clip(effects[i].ToString()) };
        }

        GameObject sp = Root("SPBar");
        Add<Image>(sp, "Canvas/BackGround");
        Add<Image>(sp, "Canvas/Bar");
        Add<SPBar>(sp, ".");

        GameObject ui = Root("UIRoot");
        // The character panel starts fully visible.
        Add<CanvasGroup>(ui, "Canvas/CharacterPanel").alpha = 1;
        Text(ui, "Canvas/PlayerPanel/Level", "Lv.");
        HealthBar(ui, "Canvas/PlayerPanel/HealthBar");
        Elements(ui, "Canvas/PlayerPanel/ElementContainer");
        foreach (string name in new[] { "Name", "Title", "Level" })
        {
            Text(ui, "Canvas/EnemyPanel/" + name, "");
        }
        HealthBar(ui, "Canvas/EnemyPanel/HealthBar");
        Elements(ui, "Canvas/EnemyPanel/ElementContainer");
        foreach (string panel in new[] { "AttPanel", "EPanel", "QPanel" })
        {
            string path = "Canvas/AbilityPanel/" + panel;
            Add<Image>(ui, path + "/AbilityIcon");
            Add<Image>(ui, path + "/CooldownCircle").fillAmount = 0;
            Text(ui, path + "/CooldownText", "");
            // Only the burst panel gets an energy bar.
            if (panel == "QPanel")
            {
                Add<SlicedFilledImage>(ui, path + "/EnergyBar");
            }
            Add<MyButton>(ui, path + "/Button");
            Add<UIAbilityPanelController>(ui, path);
        }
        // The dash panel gets an icon and a button but no panel controller.
        Add<Image>(ui, "Canvas/AbilityPanel/DashPanel/AbilityIcon");
        Add<MyButton>(ui, "Canvas/AbilityPanel/DashPanel/Button");

        string result = "Canvas/ResultPanel/";
        Add<CanvasGroup>(ui, result);
        Add<RectTransform>(ui, result + "ResultText");
        Text(ui, result + "ResultText", "");
        Add<Image>(ui, result + "ItemSlots");
        foreach (string button in new[] { "SanlianButton", "TuichuButton", "RetryButton" })
        {
            Add<RectTransform>(ui, result + button);
            Add<Button>(ui, result + button + "/Background");
            // Labels read "Sanlian", "Tuichu" and "Retry".
            Text(ui, result + button + "/Text (TMP)", button.Replace("Button", ""));
        }
        // The result panel is built complete but hidden.
        Inactive(ui, "Canvas/ResultPanel");

        game.UITimer = Add<UITimer>(ui, "Canvas/Timer");
        game.UITimer.TimeText = Text(ui, "Canvas/Timer/Text", "00:00");
        game.FixedJoystick = Add<FloatingJoystick>(ui, "Canvas/Joystick");

        Text(ui, "Canvas/ExitPanel/Text", "Leave the fight?");
        UIDisableGOButton resume = Add<UIDisableGOButton>(ui, "Canvas/ExitPanel/ContinueButton");
        // Continue hides the whole exit panel, and the same object is hidden below until needed.
        resume.UIGO = Node(ui, "Canvas/ExitPanel");
        Add<Button>(ui, "Canvas/ExitPanel/ContinueButton").onClick.AddListener(resume.ButtonClicked);
        UILoadSceneButton leave = Add<UILoadSceneButton>(ui, "Canvas/ExitPanel/ExitButton");
        // Leaving the fight loads scene 0, the selection.
        leave.sceneIndex = 0;
        Add<Button>(ui, "Canvas/ExitPanel/ExitButton").onClick.AddListener(leave.ButtonClicked);
        game.ExitPanel = Inactive(ui, "Canvas/ExitPanel");

        // The UI manager sits on the UIRoot object itself and is handed that transform.
        Add<UIManager>(ui, ".").UIRoot = ui.transform;
    }

    static CinemachineVirtualCamera Camera(GameObject root, string name, int priority)
    {
        CinemachineVirtualCamera camera = Add<CinemachineVirtualCamera>(root, name);
        camera.Priority = priority;
        // The noise component shares the virtual camera's object.
        Add<CinemachineBasicMultiChannelPerlin>(root, name);
        return camera;
    }

    static void HealthBar(GameObject root, string path)
    {
        // Made first, so as the earlier sibling it draws behind Bar.
        Add<SlicedFilledImage>(root, path + "/DamageBar");
        Add<SlicedFilledImage>(root, path + "/Bar");
        Text(root, path + "/HealthValue", "");
        Add<UIHealthBarController>(root, path);
    }

    static void Elements(GameObject root, string path)
    {
        // All four icons start hidden, in the order Pyro, Electro, Hydro, Cryo.
        foreach (string element in new[] { "Pyro", "Electro", "Hydro", "Cryo" })
        {
            Add<Image>(root, path + "/" + element).sprite = Resources.Load<Sprite>("Sprites/" + element);
            Inactive(root, path + "/" + element);
        }
        Add<UIElementContainerController>(root, path);
    }

    static TextMeshProUGUI Text(GameObject root, string path, string text)
    {
        TextMeshProUGUI t = Add<TextMeshProUGUI>(root, path);
        t.text = text;
        return t;
    }

    static AudioClip Clip(string name)
    {
        return Resources.Load<AudioClip>("Audio/" + name);
    }

    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        // Deactivated before any component is added, so nothing under it wakes until Build
        // activates it.
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    static GameObject Inactive(GameObject root, string path)
    {
        GameObject go = Node(root, path);
        // Hides only this object; its children keep their own active flags.
        go.SetActive(false);
        return go;
    }

    // The object at the slash path under root ("." is root itself), made on the way if missing.
    static GameObject Node(GameObject root, string path)
    {
        Transform t = root.transform;
        // Empty segments are dropped, so a trailing slash as in "Canvas/ResultPanel/" still names
        // the panel.
        foreach (string name in path.Split('/', System.StringSplitOptions.RemoveEmptyEntries))
        {
            // Transform.Find looks only at direct children by name, so each segment steps one
            // level down.
            Transform child = name == "." ? t : t.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                child.SetParent(t);
            }
            t = child;
        }
        return t.gameObject;
    }

    static T Add<T>(GameObject root, string path) where T : Component
    {
        GameObject go = Node(root, path);
        T component = go.GetComponent<T>();
        // Reuses a component already there, so naming the same path twice gives one Button, not
        // two.
        return component != null ? component : go.AddComponent<T>();
    }
}

/*
 * Carries out text commands against the running engine: it presses the mouse, invokes UI handlers,
 * edits input fields or calls context-menu methods, each followed by one step of 1/60 s, and
 * writes results to the given writer. Start must run first; it loads scene 0 and steps one frame.
 * InReach keeps static progress along the map's main path between calls and resets it whenever
 * MapController.Instance changes. Private hero members are reached by reflection, so the platform
 * check uses the hero's own rule.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The command language of the start: wait, tap, aim, click, type, state, screen and menu. It does
/// what the engine, the editor and the player would, and nothing of the game's own.
/// </summary>
public class HostCommands
{
    public const float Frame = 1f / 60;
    /// <summary>
    /// Path progress shared by every InReach call: the map it belongs to, the highest main-path
    /// index last stood on, and every platform the hero has stood on.
    /// </summary>
    private static MapController _map;
    private static int _lastMain;
    private static readonly HashSet<Transform> _stoodOn = new HashSet<Transform>();
    /// <summary>
    /// These look up a private method and a private field of CharacterController by name, so
    /// renaming either member breaks InReach.
    /// </summary>
    private static readonly System.Reflection.MethodInfo AllowedByHero = typeof(CharacterController).GetMethod("CheckMoveBackByTap",
        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
    private static readonly System.Reflection.FieldInfo CachedByHero = typeof(CharacterController).GetField("cachedPlatform",
        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
    private readonly TextWriter _out;

    public HostCommands(TextWriter output)
    {
        _out = output;
    }

    public void Start()
    {
        SceneManager.LoadScene(0);
        EngineHost.Step(Frame);
    }

    public void Run(string line)
    {
        // Splitting into at most three parts keeps the spaces in the last one; "type LevelField 12
        // 3" gives name LevelField and text "12 3".
        var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return;
        string name = parts.Length > 1 ? parts[1] : "";
        string rest = parts.Length > 2 ? parts[2] : "";
        switch (parts[0])
        {
            case "wait":
                float seconds;
                // Invariant culture makes "2.5" parse the same whatever the machine locale.
                if (float.TryParse(name, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                    Wait(seconds);
                else
                    _out.WriteLine("wait: give the seconds to run, e.g. wait 2");
                break;
            case "tap":
                // One frame is stepped after the press so that the scripts' Update sees it.
                EngineHost.PressMouseButton(0);
                EngineHost.Step(Frame);
                break;
            case "aim":
                _out.WriteLine(Aim() ? "aim: a platform is in reach" : "aim: no platform came in reach");
                break;
            case "click":
                Click(name);
                break;
            case "type":
                Type(name, rest);
                break;
            case "state":
                _out.WriteLine(State());
                break;
            case "screen":
                Screen();
                break;
            case "menu":
                Menu(name, rest);
                break;
            default:
                _out.WriteLine("unknown command: " + parts[0]);
                break;
        }
    }

    public static void Wait(float seconds)
    {
        // The duration is rounded to whole frames. For example, wait 2 runs 120 frames, wait 0.01
        // runs one frame (0.6 rounds to 1), and wait 0.005 runs none.
        for (int i = 0; i < (int)Math.Round(seconds / Frame); i++)
            EngineHost.Step(Frame);
    }

    /// <summary>
    /// Runs frames, at most five seconds, until the hero's own jump query finds a platform ahead.
    /// </summary>
    public static bool Aim()
    {
        // 300 frames is five seconds at 60 per second, and the check runs once more after the last
        // step.
        for (int i = 0; i < 300; i++)
        {
            if (InReach())
                return true;
            EngineHost.Step(Frame);
        }
        return InReach();
    }

    public static bool InReach()
    {
        var hero = UnityEngine.Object.FindObjectOfType<CharacterController>();
        if (hero == null)
            return false;
        // Only found[0] is tested, so a second platform in range is never considered.
        var found = Physics.OverlapSphere(hero.transform.position, BalanceController.Instance.jumpsRange, GameScenes.PlatformMask);
        if (found.Length == 0 || !(bool)AllowedByHero.Invoke(hero, new object[] { found[0].transform }))
            return false;
        // The hero's jump refuses an up-down platform more than 0.5 above or below the one stood on.
        var target = found[0].transform;
        var stood = (Transform)CachedByHero.GetValue(hero);
        if (target.GetComponent<PlatformController>().isVertical && Mathf.Abs(target.position.y - stood.position.y) > 0.5f)
            return false;
        // Ahead along the path: a branch platform not stood on yet, a main one past the last main
        // one stood on, or one where a branch rejoins the path.
        var map = MapController.Instance;
        // A new map instance, as after a scene reload, clears the recorded progress.
        if (map != _map)
        {
            _map = map;
            _lastMain = 0;
            _stoodOn.Clear();
        }
        // The hero's parent is taken as the platform it stands on.
        _stoodOn.Add(hero.transform.parent);
        // IndexOf gives -1 for a platform off the main list, which leaves _lastMain unchanged.
        int current = map.platformsList.IndexOf(hero.transform.parent);
        if (current >= 0)
            _lastMain = current;
        int index = map.platformsList.IndexOf(target);
        // For example, with _lastMain 5: main platform 6 passes; main platform 4 passes only if
        // listed in connecntedPlatforms; a platform off the list passes only if the hero has not
        // stood on it.
        return index < 0 ? !_stoodOn.Contains(target) : index > _lastMain || map.connecntedPlatforms.Contains(target);
    }

    private void Click(string name)
    {
        // Find skips inactive objects, and a disabled Button component counts as missing.
        var button = Find<Button>(name);
        if (button == null || !button.enabled)
        {
            _out.WriteLine("click: no active button " + name);
            return;
        }
        // The handler runs inside Handle, so an exception is logged, and the frame is still
        // stepped.
        Handle(button.onClick.Invoke);
        EngineHost.Step(Frame);
    }

    private void Type(string name, string text)
    {
        var field = Find<InputField>(name);
        if (field == null)
        {
            _out.WriteLine("type: no active input field " + name);
            return;
        }
        Handle(() => field.text = text);
        EngineHost.Step(Frame);
    }

    /// <summary>Calls a UI handler as the engine's event system does: an exception is logged and play goes on.</summary>
    private static void Handle(Action handler)
    {
        try
        {
            handler();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>Each shown Text, Slider and InputField with its value, one a line.</summary>
    private void Screen()
    {
        // Objects are listed in EngineHost.Objects order, and an object holding more than one of
        // these components prints one line for each.
        foreach (var o in EngineHost.Objects.Where(o => o.activeInHierarchy))
        {
            var text = o.GetComponent<Text>();
            var slider = o.GetComponent<Slider>();
            var field = o.GetComponent<InputField>();
            if (text != null)
                _out.WriteLine(o.name + ": " + text.text);
            if (slider != null)
                _out.WriteLine(o.name + ": " + slider.value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (field != null)
                _out.WriteLine(o.name + ": " + field.text);
        }
    }

    /// <summary>As the editor's context menu: calls the [ContextMenu] method of that label on the object's components.</summary>
    private void Menu(string name, string label)
    {
        // The search stops after the first component with a matching method, so at most one method
        // is called even when several objects share the name.
        foreach (var component in EngineHost.Objects.Where(o => o.name == name).SelectMany(o => o.GetComponents<MonoBehaviour>()))
        {
            var method = component.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .FirstOrDefault(m => m.GetCustomAttributes(typeof(ContextMenu), true).Cast<ContextMenu>().Any(a => a.menuItem == label));
            if (method == null)
                continue;
            _out.WriteLine("menu: called " + component.GetType().Name + "." + method.Name);
            // DoNotWrapExceptions lets the method's own exception reach Handle and be logged,
            // rather than wrapped in a TargetInvocationException.
            Handle(() => method.Invoke(component, System.Reflection.BindingFlags.DoNotWrapExceptions, null, null, null));
            EngineHost.Step(Frame);
            return;
        }
        _out.WriteLine("menu: no " + label + " on " + name);
    }

    private static T Find<T>(string name) where T : Component
    {
        return EngineHost.Objects.Where(o => o.name == name && o.activeInHierarchy)
            .Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public static bool Shown(string name)
    {
        // True if any object with this name is active in the hierarchy, so one shown copy among
        // duplicates is enough.
        return EngineHost.Objects.Any(o => o.name == name && o.activeInHierarchy);
    }

    public static string State()
    {
        var game = UnityEngine.Object.FindObjectOfType<GameController>();
        // The result is one line of key=value pairs separated by spaces, for example "scenes=Game
        // state=... level=0 keys=0 chests=0 screens=MainMenu".
        var parts = new List<string> { "scenes=" + string.Join(",", EngineHost.LoadedScenes) };
        if (game != null)
        {
            parts.Add("state=" + game.GameState);
            parts.Add("score=" + game.Score);
            parts.Add("crystals=" + game.crystalAmount);
            parts.Add("platform=" + game.currentPlatformIndex);
        }
        // PlayerPrefs.GetInt returns 0 for a missing key, so these three values read 0 before
        // anything has been saved.
        parts.Add("level=" + PlayerPrefs.GetInt("levelNumber"));
        parts.Add("keys=" + PlayerPrefs.GetInt("KeyAmount"));
        parts.Add("chests=" + PlayerPrefs.GetInt("ChestCount"));
        // Screens are listed in the order of GameScenes.Screens, followed by promo when the
        // cross-promo video is shown.
        var screens = GameScenes.Screens.Where(Shown).ToList();
        if (GlobalAdsService.GlobalAds.IsVideoInCutCrossPromoShown)
            screens.Add("promo");
        parts.Add("screens=" + string.Join(",", screens));
        return string.Join(" ", parts);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The command language of the start: wait, tap, aim, click, type and state. It does what the
/// engine and the player would, and nothing of the game's own.
/// </summary>
public class HostCommands
{
    public const float Frame = 1f / 60;
    private static MapController _map;
    private static int _lastMain;
    private static readonly System.Reflection.MethodInfo AllowedByHero = typeof(CharacterController).GetMethod("CheckMoveBackByTap",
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
        var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return;
        switch (parts[0])
        {
            case "wait":
                Wait(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "tap":
                EngineHost.PressMouseButton(0);
                EngineHost.Step(Frame);
                break;
            case "aim":
                _out.WriteLine(Aim() ? "aim: a platform is in reach" : "aim: no platform came in reach");
                break;
            case "click":
                Click(parts[1]);
                break;
            case "type":
                Type(parts[1], parts.Length > 2 ? parts[2] : "");
                break;
            case "state":
                _out.WriteLine(State());
                break;
            default:
                _out.WriteLine("unknown command: " + parts[0]);
                break;
        }
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < (int)Math.Round(seconds / Frame); i++)
            EngineHost.Step(Frame);
    }

    /// <summary>
    /// Runs frames, at most five seconds, until the hero's own jump query finds a platform ahead.
    /// </summary>
    public static bool Aim()
    {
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
        var found = Physics.OverlapSphere(hero.transform.position, BalanceController.Instance.jumpsRange, GameScenes.PlatformMask);
        if (found.Length == 0 || !(bool)AllowedByHero.Invoke(hero, new object[] { found[0].transform }))
            return false;
        // Ahead along the path: a branch platform, or a main one past the last main one stood on.
        var map = MapController.Instance;
        if (map != _map)
        {
            _map = map;
            _lastMain = 0;
        }
        int current = map.platformsList.IndexOf(hero.transform.parent);
        if (current >= 0)
            _lastMain = current;
        int target = map.platformsList.IndexOf(found[0].transform);
        return target < 0 || target > _lastMain;
    }

    private void Click(string name)
    {
        var button = Find<Button>(name);
        if (button == null || !button.enabled)
        {
            _out.WriteLine("click: no active button " + name);
            return;
        }
        button.onClick.Invoke();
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
        field.text = text;
        EngineHost.Step(Frame);
    }

    private static T Find<T>(string name) where T : Component
    {
        return EngineHost.Objects.Where(o => o.name == name && o.activeInHierarchy)
            .Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public static bool Shown(string name)
    {
        return EngineHost.Objects.Any(o => o.name == name && o.activeInHierarchy);
    }

    public static string State()
    {
        var game = UnityEngine.Object.FindObjectOfType<GameController>();
        var parts = new List<string> { "scenes=" + string.Join(",", EngineHost.LoadedScenes) };
        if (game != null)
        {
            parts.Add("state=" + game.GameState);
            parts.Add("score=" + game.Score);
            parts.Add("crystals=" + game.crystalAmount);
            parts.Add("platform=" + game.currentPlatformIndex);
        }
        parts.Add("level=" + PlayerPrefs.GetInt("levelNumber"));
        parts.Add("keys=" + PlayerPrefs.GetInt("KeyAmount"));
        parts.Add("chests=" + PlayerPrefs.GetInt("ChestCount"));
        parts.Add("screens=" + string.Join(",", GameScenes.Screens.Where(Shown)));
        return string.Join(" ", parts);
    }
}

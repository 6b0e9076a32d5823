using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one global state, so test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test that touches the engine: each test starts from an empty engine and empty prefs.
/// </summary>
public abstract class EngineTest
{
    /// <summary>Static state that lives as long as the app does, put back as on a fresh start.</summary>
    static readonly (Type, string)[] AppStatics =
    {
        (typeof(AdsSystem.Ads), "_inited"), (typeof(SydaRo.Galrotor), "_inited"),
        (typeof(GoogleMobileAds.Api.RewardBasedVideoAd), "_instance"), (typeof(GameController), "InterActionCount"),
        (typeof(UserData), "playsOnCurrentSession"), (typeof(GlobalAdsService.DefauldGlobalAdController), "_incresedSession")
    };

    protected EngineTest()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        foreach (var (type, name) in AppStatics)
        {
            var field = type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        }
        Scenes.parameters.Clear();
    }

    /// <summary>Makes an inactive object with T, so fields can be set before Awake, as a scene does.</summary>
    protected static T Make<T>(string name = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    protected static void Run(float seconds) => HostCommands.Wait(seconds);
}

// The start: does what the Unity player does for the first scene, Preloader (a GameObject with
// GameManager), then runs a few simulated seconds; the engine stand-in prints the log as it goes.
using System;
using System.IO;
using ru.alvivex.multiplayer_cars.Managers;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Reset();
        Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        Host.PlayerPrefsPath = Path.GetFullPath(args.Length > 0 ? args[0] : "PlayerPrefs.json");
        Host.SetScenes("Preloader");
        Host.SetSceneBuilder("Preloader", () => new GameObject("GameManager").AddComponent<GameManager>());
        Host.LoadScene("Preloader");
        Host.Run(3f);
    }
}

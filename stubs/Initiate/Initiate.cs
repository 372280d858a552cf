// Stand-in for the "Initiate" scene fader (global Initiate): fades in over 1/multiplier s of real time, loads the scene, fades out, then clears areWeFading.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Initiate
{
    public static bool areWeFading;

    static Initiate()
    {
        Host.Resetting += () => areWeFading = false;
    }

    public static void Fade(string scene, Color col, float multiplier)
    {
        if (areWeFading)
        {
            Debug.Log("Already Fading");
            return;
        }
        areWeFading = true;
        GameObject fader = new GameObject("Fader");
        Object.DontDestroyOnLoad(fader);
        fader.AddComponent<InitiateFader>().StartCoroutine(InitiateFader.Run(fader, scene, multiplier));
    }
}

// The fader's object; it draws nothing.
public class InitiateFader : MonoBehaviour
{
    public static IEnumerator Run(GameObject fader, string scene, float multiplier)
    {
        for (float alpha = 0f; alpha < 1f; alpha += multiplier * Time.unscaledDeltaTime)
        {
            yield return null;
        }
        SceneManager.LoadScene(scene);
        for (float alpha = 1f; alpha > 0f; alpha -= multiplier * Time.unscaledDeltaTime)
        {
            yield return null;
        }
        Initiate.areWeFading = false;
        Object.Destroy(fader);
    }
}

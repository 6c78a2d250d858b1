/*
 * Static helpers: Bind is an extension that finds a child by path and returns its component, and
 * the other helpers forward to GlobalData or open a store page chosen by platform.
 */
using UnityEngine;

public static class GameUtil
{
    public static T Bind<T>(this Transform root, string path) where T : Component
    {
        return root.Find(path).GetComponent<T>();
    }

    public static void QuitApplication()
    {
        GlobalData.QuitApplication();
    }

    public static void OpenStore()
    {
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? "https://apps.example/app" : "https://play.example/store/app");
    }

    public static void GoToCafe()
    {
        GlobalData.GoToCafe();
    }
}

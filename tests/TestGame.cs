using System.IO;
using UnityEngine;

// Starts the game as the example's host does, on a data folder of its own.
public static class TestGame
{
    public static string NewFolder()
    {
        return Path.Combine(Path.GetTempPath(), "bbtan-tests", Path.GetRandomFileName());
    }

    public static void Start(string folder = null, bool startServer = true)
    {
        Debug.output = null;
        Host.Start(folder ?? NewFolder(), startServer);
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}

using System.IO;
using UnityEngine;

// Starts the game as the example's host does, on a data folder of its own.
public static class TestGame
{
    public static string NewFolder()
    {
        // A random name gives each call a fresh folder.
        return Path.Combine(Path.GetTempPath(), "bbtan-tests", Path.GetRandomFileName());
    }

    /// <summary>The tests need a server stand-in of their own: one already listening on localhost:80 fails them here.</summary>
    public static void Start(string folder = null)
    {
        Debug.output = null;
        if ((Host.server ??= GameServer.StartIfNoneListening()) == null)
            throw new System.InvalidOperationException("A server already listens on localhost:80; stop it: the tests start their own server stand-in.");
        Host.Start(folder ?? NewFolder());
    }
}

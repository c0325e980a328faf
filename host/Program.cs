// The start: plays the Unity player's part.
// dotnet run --project host [-- SCENE]   then one command a line on standard input.
using System;

static class Program
{
    static void Main(string[] args)
    {
        // UTF-8 output, so the Chinese texts in show output print correctly.
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Host.Setup();
        // With no argument the run starts at the login scene, which loads the save itself.
        string scene = args.Length > 0 ? args[0] : "00_Login";
        if (scene != "00_Login")
        {
            // another start scene: the saved game is loaded first, as the login does
            SaveDate.Instence.fileName = "/PlayerSave";
            SaveDate.Instence.LoadDate();
        }
        Host.Run(scene);
        string line;
        // Ends on end of input or on quit.
        while ((line = Console.ReadLine()) != null && Host.Command(line)) { }
        // Called on both ways out of the loop.
        UnityEngine.Engine.Quit();
    }
}

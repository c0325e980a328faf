// The start: plays the Unity player's part (DESIGN.md "The host").
// dotnet run --project host [-- SCENE]   then one command a line on standard input.
using System;

static class Program
{
    static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Host.Setup();
        Host.Run(args.Length > 0 ? args[0] : "00_Login");
        string line;
        while ((line = Console.ReadLine()) != null && Host.Command(line)) { }
    }
}

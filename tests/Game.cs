using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game through the example host's command runner, as a user typing at it would.</summary>
public class Game
{
    readonly StringWriter output = new StringWriter();
    readonly Host host;

    public Game(int level = 0)
    {
        Console.SetOut(output);
        foreach (KeyCode key in Enum.GetValues<KeyCode>())
            Input.SetKey(key, false);
        foreach (string axis in new[] { "Mouse X", "Mouse Y", "Mouse ScrollWheel" })
            Input.SetAxis(axis, 0);
        host = new Host();
        if (level == 1)
            Do("click 512 300");
    }

    /// <summary>Runs the commands, one a line, and returns what they printed.</summary>
    public string Do(string commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in commands.Split('\n'))
            host.Run(line);
        return output.ToString();
    }

    public Main Main => GameObject.Find("Player").GetComponent<Main>();

    /// <summary>Chooses the number of players by key and starts with Return.</summary>
    public void Start(int players)
    {
        Do(players < 2 ? "tap S" : string.Concat(Enumerable.Repeat("tap W\n", players - 2)));
        Do("tap Return");
    }

    /// <summary>Charges and throws, topples the pins given, and shows the game once the throw is scored.</summary>
    public string Throw(params int[] pins) =>
        Do("press Mouse0\npress Mouse1\nframes 1\naxis Mouse Y 30\nframes 10\nrelease Mouse0\nrelease Mouse1\naxis Mouse Y 0\nframes 1\n"
            + string.Concat(pins.Select(p => $"topple {p}\n")) + "frames 60\nshow");

    /// <summary>Shows the scoreboard that follows a throw.</summary>
    public string Board() => Do("frames 80\nshow");

    /// <summary>Throws, then brings the next player in.</summary>
    public void Turn(params int[] pins)
    {
        Throw(pins);
        Do("frames 80\ntap Return");
    }
}

// The host's part (a stand-in for the Unity player): starts the stand-in engine and ticks frames.
// The typed commands and the first scene's objects come with the start issue.
using System;
using StandIn;

static class Program
{
    static void Main()
    {
        Engine.Tick();
        Console.WriteLine("engine started: frame " + UnityEngine.Time.frameCount);
    }
}

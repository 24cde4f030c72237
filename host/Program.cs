// The program's entry: the host reads commands from standard input until "quit" or the end of input.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        EngineHost host = new EngineHost(Console.Out);
        host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!host.Run(line)) break;
        }
        return 0;
    }
}

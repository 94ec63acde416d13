// Stand-in for eDocLoader.exe: the real loader is another program, not in this repository.
// 003_eDocLoaderCompleter starts it from its own folder; this stand-in only says that it started.
using System;

namespace eDocLoader
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("eDocLoader started" + (args.Length > 0 ? ": " + string.Join(" ", args) : ""));
        }
    }
}

// Starts the game: dotnet run --project host -- [SCENE] [--seed N] [--data DIR] [--ads N],
// then reads the host's commands from standard input until `quit` or its end.
using System;

string scene = "play1", data = "data";
int seed = 1, ads = 0;
for (int i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--seed": seed = int.Parse(args[++i]); break;
        case "--data": data = args[++i]; break;
        case "--ads": ads = int.Parse(args[++i]); break;
        default: scene = args[i]; break;
    }
}
Shell.Start(scene, seed, data, ads);
string line;
while ((line = Console.ReadLine()) != null && Shell.Execute(line)) { }

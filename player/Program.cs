// The start: dotnet run --project player -- [SCENE] [--screen WxH] [--data DIR] [--assets DIR]
// then one command a line on standard input (see README).
using System;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "Launch", data = "data", assets = "Assets";
        int width = 1080, height = 1920;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--screen":
                    var wh = args[++i].Split('x');
                    width = int.Parse(wh[0]);
                    height = int.Parse(wh[1]);
                    break;
                case "--data": data = args[++i]; break;
                case "--assets": assets = args[++i]; break;
                default: scene = args[i]; break;
            }
        }
        var host = new Host(scene, width, height, data, assets);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!host.Run(line)) break;
        }
        Console.WriteLine("Scene at exit: " + SceneManager.GetActiveScene().name);
        return 0;
    }
}

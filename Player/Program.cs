/*
 * Reads the options, builds the scene with BootScene.Build and runs one simulation step, then
 * takes one command per line from standard input and hands it to BootScene or Simulation. It stops
 * at end of input, at "quit" or once Simulation.QuitRequested is set. An unknown or malformed
 * command prints the command list and the loop goes on. An unknown option returns 2, and the other
 * exits shown return 0.
 */
using System;
using System.IO;
using UnityEngine;

namespace ElreviaPlayer
{
	// dotnet run --project Player -- [--server URL] [--data DIR] [--offline] [--scene NAME]
	// then one command a line: wait S | tap NAME | tap X Y | hold NAME | hold X Y | release | drag X1 Y1 X2 Y2 | press LABEL | back | screen | quit
	public static class Program
	{
		public static int Main(string[] args)
		{
			string server = "http://127.0.0.1:5080/";
			string data = Path.GetFullPath("elrevia-data");
			bool offline = false;
			string scene = "BootScene";
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--server": server = args[++i].TrimEnd('/') + "/"; break;
					case "--data": data = Path.GetFullPath(args[++i]); break;
					case "--offline": offline = true; break;
					case "--scene": scene = args[++i]; break;
					default:
						Console.Error.WriteLine("usage: Player [--server URL] [--data DIR] [--offline] [--scene NAME]");
						return 2;
				}
			}

			BootScene.Build(server, data, offline, scene);
			Simulation.Step();

			string line;
			while (!Simulation.QuitRequested && (line = Console.ReadLine()) != null)
			{
				// Only the first space splits the line, so the rest keeps its inner spaces: "tap
				// Play Button" looks for an object named "Play Button".
				string[] words = line.Trim().Split(new char[] { ' ' }, 2);
				string rest = words.Length > 1 ? words[1].Trim() : "";
				float x, y;
				switch (words[0])
				{
					// A blank line is skipped without printing the command list.
					case "":
						break;
					case "wait":
						if (!Number(rest, out x))
						{
							// A wait with a missing or non-numeric time prints the command list
							// instead.
							goto default;
						}
						Simulation.Run(x);
						break;
					case "tap":
						string[] point = rest.Split(' ');
						// A rest of exactly two numbers is read as a point. Anything else is read
						// as a name, so "tap 10 20" never looks for an object named "10 20".
						if (point.Length == 2 && Number(point[0], out x) && Number(point[1], out y))
						{
							BootScene.Tap(x, y);
						}
						else if (!BootScene.Tap(rest))
						{
							Console.WriteLine("> nothing to tap named " + rest);
						}
						break;
					case "hold":
						string[] at = rest.Split(' ');
						if (at.Length == 2 && Number(at[0], out x) && Number(at[1], out y))
						{
							BootScene.Hold(x, y);
						}
						else if (!BootScene.Hold(rest))
						{
							Console.WriteLine("> nothing to hold named " + rest);
						}
						break;
					case "release":
						BootScene.Release();
						break;
					case "drag":
						string[] p = rest.Split(' ');
						float x2, y2;
						// All four coordinates must parse, otherwise the command list is printed.
						if (p.Length != 4 || !Number(p[0], out x) || !Number(p[1], out y) || !Number(p[2], out x2) || !Number(p[3], out y2))
						{
							goto default;
						}
						BootScene.Drag(x, y, x2, y2);
						break;
					case "press":
						BootScene.Press(rest);
						break;
					case "back":
						BootScene.Back();
						break;
					case "screen":
						Console.Write(BootScene.Screen());
						break;
					case "quit":
						// Returns at once, without the quit notice printed below.
						return 0;
					default:
						Console.WriteLine("> commands: wait S | tap NAME | tap X Y | hold NAME | hold X Y | release | drag X1 Y1 X2 Y2 | press LABEL | back | screen | quit");
						break;
				}
			}
			// Only true when the loop ended because the application asked to quit, not when input
			// ran out.
			if (Simulation.QuitRequested)
			{
				Console.WriteLine("> the application quit");
			}
			return 0;
		}

		/// <summary>
		/// InvariantCulture reads "0.5" the same on every machine locale, and NumberStyles.Float
		/// also accepts a sign, surrounding spaces and exponents such as "1e-1".
		/// </summary>
		static bool Number(string word, out float value)
		{
			return float.TryParse(word, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
		}
	}
}

// Stand-in for the Unity player's main loop: starts the game and reads the player's commands, one a line.
using System;
using System.Globalization;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Host.Boot();
			Host.Wait(1f);
			Console.WriteLine("ready: tap PATH | type PATH TEXT | drag PATH DX DY | key escape | wait SECONDS | show | quit");
			string line;
			// Unlike a Unity player, which runs its frames on its own, this loop acts only on
			// commands read from standard input, one a line, until end of input, quit or a quit
			// request.
			while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
			{
				string[] p = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (p.Length == 0) continue;
				try
				{
					switch (p[0])
					{
						case "tap": Host.Tap(line.Trim().Substring(4).Trim()); break;
						case "type": Host.Type(p[1], line.Trim().Substring(5 + p[1].Length).Trim()); break;
						case "drag": Host.Drag(p[1], Num(p[2]), Num(p[3])); break;
						case "key": Host.Key(p[1]); break;
						case "wait": Host.Wait(Num(p[1])); break;
						case "show": Console.Write(Host.Show()); break;
						case "quit": return 0;
						default: Console.WriteLine("unknown command " + p[0]); break;
					}
				}
				catch (Exception e)
				{
					Console.WriteLine(e.GetType().Name + ": " + e.Message);
				}
			}
			return 0;
		}

		static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	}
}

// Command line of the Elrevia challenge server and asset host stand-in:
// dotnet run --project stubs/ElreviaServer -- --port N [--assets DIR] [--data DIR]   (runs until killed or Ctrl+C)
// A challenges.json in the data folder replaces the built-in daily challenges.
using System;
using System.Threading;

namespace ElreviaServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 0;
			string assets = null;
			string data = null;
			for (int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
					case "--port": port = int.Parse(value); i++; break;
					case "--assets": assets = value; i++; break;
					case "--data": data = value; i++; break;
					default:
						Console.Error.WriteLine("usage: ElreviaServer --port N [--assets DIR] [--data DIR]");
						return 2;
				}
			}
			using (Server server = new Server())
			{
				server.Start(port, assets, data);
				Console.WriteLine("Elrevia server listening on " + server.BaseUrl + " (assets: " + server.AssetsDir + ", data: " + (server.DataDir ?? "memory only") + ")");
				ManualResetEvent quit = new ManualResetEvent(false);
				Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
				AppDomain.CurrentDomain.ProcessExit += (sender, e) => quit.Set();
				quit.WaitOne();
			}
			return 0;
		}
	}
}

using System;

// dotnet run --project player [SCENE]: plays the game from commands on standard input, until its end or Quit.
public static class Program
{
	public static void Main(string[] args)
	{
		Player player = new Player(args.Length > 0 ? args[0] : "MainMenu");
		Console.Write(player.Output());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = player.Execute(line);
			if (output == null) break;
			Console.Write(output);
			if (UnityEngine.Host.QuitRequested) break;
		}
	}
}

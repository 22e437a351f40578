using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the hub, clicks the hub's button for the game named on the command line,
/// lets the game's scene load, plays it and prints what the game shows.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.Game game = args.Length == 1 ? Scenes.Find(args[0]) : null;
		if (game == null) {
			Console.WriteLine("usage: dotnet run --project example -- <game>");
			Console.WriteLine("games: " + string.Join(" ", Scenes.Games.Select(g => g.name)));
			return 1;
		}

		HubScene hub = Scenes.StartHub();
		string loaded = "nothing";
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => loaded = "scene '" + scene.name + "' (" + mode + ")";
		hub.Open(game.type);
		Host.Step();

		Console.WriteLine("hub: opened " + game.type + ", loaded " + loaded);
		Console.WriteLine("hub: time counter type " + TimeCounter.Instance.currentType);
		Console.WriteLine("hub: loading screen shown " + hub.loadingScreen.loadingScreenUI.activeSelf + ", select screen shown " + hub.selectContainer.activeSelf);
		Console.WriteLine("hub: Achieve_Daily_Play4Games_" + (int)game.type + " = " + PlayerPrefs.GetInt("Achieve_Daily_Play4Games_" + (int)game.type));
		game.play();

		foreach (Exception e in Host.Errors) Console.WriteLine("error: " + e);
		return Host.Errors.Count == 0 ? 0 : 2;
	}
}

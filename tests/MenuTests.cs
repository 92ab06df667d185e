/*
 * Drives the main menu scene: starting a new game, quitting, and opening and closing the credits.
 * It also lets the credits roll to their end, and checks that they roll by themselves when the
 * save's ShowCredits flag is set.
 */
using UnityEngine;
using Xunit;

// The main menu and the credits (MainMenuGUI, Credits)
public class MenuTests
{
	[Fact]
	public void MainMenu()
	{
		Game game = new Game("MainMenu");
		Assert.True(game.Shows("New Game"));
		// A fresh save has no game to continue.
		Assert.False(game.Shows("Continue"));

		game.ClickOn("New Game");
		game.Wait(1.2f);
		Assert.True(game.Shows("OK"));
		game.ClickOn("OK");
		// Level1 loads only after a delay, not on the OK click itself.
		Assert.Equal("MainMenu", Application.loadedLevelName);
		game.Wait(2.5f);
		Assert.Equal("Level1", Application.loadedLevelName);

		game.Player.Load("MainMenu");
		game.ClickOn("Quit");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void Credits()
	{
		Game game = new Game("MainMenu");
		game.ClickOn("Credits");
		Assert.True(game.Shows("a game by"));
		game.Press("Menu / Close");
		Assert.False(game.Shows("a game by"));
		Assert.True(game.Shows("New Game"));

		// The backgrounds fade in, the names roll up for about 50 seconds; at their end the menu is back
		game.ClickOn("Credits");
		Assert.InRange(game.Shown("Credits Background").Alpha, 0.01f, 0.5f);
		game.Wait(1);
		Assert.InRange(game.Shown("Credits Background").Alpha, 0.9f, 1f);
		game.Wait(40);
		Assert.False(game.Shows("New Game"));
		game.Wait(10);
		Assert.True(game.Shows("New Game"));

		// Loaded on its own, the Credits scene shows this text.
		game.Player.Load("Credits");
		Assert.True(game.Shows("A\nB\nC\n"));
	}

	[Fact]
	public void CreditsRollOnTheStartAfterTheLastBoss()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("ShowCredits", 1);
		// freshSave is false so the flag set above survives, and the roll clears it to 0 when it
		// ends.
		Game game = new Game("MainMenu", false);
		Assert.True(game.Shows("a game by"));
		game.Wait(50);
		Assert.True(game.Shows("New Game"));
		Assert.Equal(0, PlayerPrefs.GetInt("ShowCredits"));
	}
}

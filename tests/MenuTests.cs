/*
 * Starts at the main menu or plays the main scene, then clicks buttons and presses keys to check
 * what each does. For the menu that is panel animator triggers, the printed link, the quit request
 * and the load screen's progress. For the pause panel it is time scale, movement, cursor
 * visibility and the return to the menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

// The main menu and the pause panel, run from the start with typed commands.
public class MenuTests
{
    [Fact]
    public void MainMenuButtonsShowPanelsOpenTheAddressQuitAndPlayLoadsSceneOne()
    {
        Game.Start();
        MainMenuManager menu = GameObject.Find("Canvas").GetComponent<MainMenuManager>();
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        // Console output is captured so the opened address can be checked, and it is restored in
        // finally even if a command throws.
        Console.SetOut(printed);
        try
        {
            Game.Run("click Tutorial\nclick Credits\nclick Kickstarter\nclick Quit");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal(new[] { "ShowHide" }, menu.keybindingAnimCtrl.triggers);
        Assert.Equal(new[] { "ShowHide" }, menu.creditsAnimCtrl.triggers);
        Assert.Contains("https://www.kickstarter.com/projects/example-creator/example-project", printed.ToString());
        Assert.True(Host.QuitRequested);

        Game.Start();
        menu = GameObject.Find("Canvas").GetComponent<MainMenuManager>();
        Game.Run("click Play");
        Assert.True(menu.loadScreen.activeSelf);
        var shown = new List<float>();
        // Stepping frame by frame records the slider until the player exists, capped at 60 steps;
        // loading shows 0, a third, two thirds and 1.
        while (Host.FindAny("Player") == null && shown.Count < 60)
        {
            Host.Step();
            shown.Add(menu.loadSlider.value);
        }
        Assert.NotNull(Host.FindAny("Player"));
        Assert.Equal(new[] { 0f, 1 / 3f, 2 / 3f, 1f }, shown);
    }

    [Fact]
    public void EscapePausesAndTheEscPanelButtonsWork()
    {
        Game.Play();
        CanvasManager canvas = GameObject.Find("Canvas").GetComponent<CanvasManager>();
        GameObject player = GameObject.Find("Player");

        // With time scale 0, holding W leaves the player where it was.
        Game.Run("press Escape\nhold W 1");
        Assert.Equal(new[] { "ShowHide" }, canvas.escPanelAnimCtrl.triggers);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, player.transform.position.z);

        Game.Run("press Escape");
        Assert.Equal(1f, Time.timeScale);
        Game.Run("press Escape\nclick Continue\nhold W 0.5");
        // Four triggers: three Escape presses and the Continue click.
        Assert.Equal(4, canvas.escPanelAnimCtrl.triggers.Count);
        Assert.Equal(1f, Time.timeScale);
        // Half a second of W at normal speed carries the player 1 unit.
        Assert.Equal(1f, player.transform.position.z, 2);

        Game.Run("click Keybinding\npress M");
        Assert.Equal(new[] { "ShowHide" }, canvas.keybindingAnimCtrl.triggers);
        Assert.False(Cursor.visible);
        Game.Run("press M");
        Assert.True(Cursor.visible);

        Game.Run("press Escape\nclick BackToManu");
        Assert.Equal(1f, Time.timeScale);
        Game.Run("wait 0.02");
        Assert.Null(Host.FindAny("Player"));
        Assert.NotNull(GameObject.Find("Canvas").GetComponent<MainMenuManager>());
    }
}

/*
 * Starts the main scene once and checks its start-up wiring: the tagged player, a full stamina
 * slider, the CameraPoint's camera being the main camera, a hidden item details panel, a full HP
 * fill and no logged errors. The assembly attribute makes all tests run one at a time, because
 * they share the static Game and Host.
 */
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void PlayLoadsTheMainSceneAndItsScriptsStart()
    {
        Host.Errors.Clear();
        Game.Play();

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Assert.NotNull(player);
        Scr_PlayerCtrl ctrl = player.GetComponent<Scr_PlayerCtrl>();
        Assert.Equal("StaminaSlider", ctrl.staminaSlider.name);
        Assert.Equal(1f, ctrl.staminaSlider.value);
        Assert.Equal("Main Camera", GameObject.Find("CameraPoint").GetComponent<Scr_CameraPoint>().cam.name);
        Assert.Same(Camera.main.gameObject, GameObject.Find("Main Camera"));
        CanvasManager canvas = GameObject.Find("Canvas").GetComponent<CanvasManager>();
        Assert.Equal("ItemDetailsPanel", canvas.itemDetailsPanel.name);
        Assert.False(canvas.itemDetailsPanel.activeSelf);
        Assert.Equal(1f, GameObject.Find("HPFill").GetComponent<Image>().fillAmount);
        Assert.Empty(Host.Errors);
    }
}

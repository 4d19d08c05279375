/*
 * Checks that MaterialFactory.Get builds one unsaved material per shader name and returns the same
 * one on later calls. It throws for a shader not yet loaded, and Dispose destroys what it made so
 * the next Get builds a new one.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

// The MaterialFactory library call.
public class MaterialFactoryTests
{
    [Fact]
    public void GetMakesOneMaterialPerShaderAndDisposeDestroysThem()
    {
        Host.RegisterScene(98, () => { });
        Host.LoadSceneNow(98);
        Host.LoadShader("Hidden/Post FX/Blur");
        var factory = new MaterialFactory();

        Material blur = factory.Get("Hidden/Post FX/Blur");
        Assert.Equal("PostFX - Blur", blur.name);
        Assert.Equal(HideFlags.DontSave, blur.hideFlags);
        Assert.Same(blur, factory.Get("Hidden/Post FX/Blur"));

        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
        Host.LoadShader("Hidden/Post FX/Missing");
        Assert.Equal("PostFX - Missing", factory.Get("Hidden/Post FX/Missing").name);

        factory.Dispose();
        // The Step lets Unity's deferred destruction run, after which the material compares equal
        // to null.
        Host.Step();
        Assert.True(blur == null);
        Assert.NotSame(blur, factory.Get("Hidden/Post FX/Blur"));
    }
}

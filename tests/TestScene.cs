using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine and builds the objects its scene would hold.</summary>
public abstract class SceneTest
{
    protected SceneTest() => Engine.Reset();

    protected static GameObject Make(string name, string tag = "Untagged", Transform parent = null, Vector3 position = default, params Type[] components) =>
        LevelScene.Make(name, tag, parent, position, components);

    protected static Collider Box(GameObject go, Vector3 size, bool trigger = false) => LevelScene.Box(go, size, trigger);

    protected static void AssertNoScriptErrors() => Assert.Empty(Engine.Exceptions);
}

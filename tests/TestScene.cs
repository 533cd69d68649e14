using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine and builds the objects its scene would hold.</summary>
public abstract class SceneTest
{
    protected SceneTest() => Engine.Reset();

    /// <summary>Makes an object with a name, tag, parent, world position and components.</summary>
    protected static GameObject Make(string name, string tag = "Untagged", Transform parent = null, Vector3 position = default, params Type[] components)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent);
        go.transform.position = position;
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>A box collider of that size on the object.</summary>
    protected static Collider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        var c = go.AddComponent<Collider>();
        c.size = size;
        c.isTrigger = trigger;
        return c;
    }

    protected static void AssertNoScriptErrors() => Assert.Empty(Engine.Exceptions);
}

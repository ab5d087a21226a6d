using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene and builds what it needs, as a level would.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Engine.Reset();
        ScreenShakeManager.instance = null;
    }

    protected static void Run(int frames)
    {
        for (int i = 0; i < frames; i++) Engine.Step(1f / 60f);
    }

    protected static GameObject Make(string name, float x = 0f, float y = 0f, string tag = "Untagged", string layer = "Default")
    {
        var g = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        g.transform.position = new Vector3(x, y, 0f);
        return g;
    }

    /// <summary>An object with a box collider of the given size.</summary>
    protected static GameObject Solid(string name, float x, float y, float width, float height, string tag = "Untagged", string layer = "Default")
    {
        GameObject g = Make(name, x, y, tag, layer);
        g.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return g;
    }

    protected static GameObject Child(GameObject parent, string name, float x, float y)
    {
        GameObject child = Make(name);
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = new Vector3(x, y, 0f);
        return child;
    }

    /// <summary>A bullet prefab of the given speed, as the shooting enemies carry it.</summary>
    protected static GameObject BulletPrefab(float speed, string name = "Bullet")
    {
        GameObject prefab = Engine.Prefab(name);
        Bullet bullet = prefab.AddComponent<Bullet>();
        bullet.speed = speed;
        Engine.Set(bullet, "deflectSound", Clip("deflect"));
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<SpriteRenderer>();
        return prefab;
    }

    protected static AudioClip Clip(string name) => new AudioClip { name = name, length = 0.5f };

    protected static int Logged(string text) => Engine.Log.Count(line => line.Contains(text));

    protected static bool InScene(GameObject g) => Engine.Objects.Contains(g);
}

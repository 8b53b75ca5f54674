using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

//The engine's world is one: the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

//Drives the example's scene with typed lines, as the example does
static class Play
{
    public static Scene Begin()
    {
        Scene s = Scene.Build();
        s.Run("1");
        return s;
    }

    public static WormHead[] Worms() { return Object.FindObjectsOfType<WormHead>().Where(w => w.health > 0f).ToArray(); }

    public static WormHead FirstWorm(Scene s)
    {
        s.Run("0.1 Start");
        s.Run("3");
        return Worms().Single();
    }

    //Kills the level's worms as they come until its complete text shows
    public static void FinishLevel(Scene s)
    {
        s.Run("0.1 Start");
        for (int i = 0; i < 300 && !s.text.enabled; i++)
        {
            foreach (WormHead w in Worms())
                w.health = 0f;
            s.Run("0.1");
        }
    }

    //Walks to the rock in front of him, picks it, throws it and puts the first worm, with that health, on it
    public static WormHead HitByRock(Scene s, float health, out RockItem rock)
    {
        WormHead worm = FirstWorm(s);
        worm.health = health;
        s.Run("0.3 Horizontal=1");
        s.Run("0.1 Pick");
        rock = (RockItem)s.inventory.currentItem;
        s.Run("0.02 Use");
        Touch(s, worm, rock);
        return worm;
    }

    public static void Away(Component worm) { worm.transform.position = new Vector3(-15f, -15f, 0f); }

    //Puts the worm's head on the object; the next frame's physics finds them touching
    public static void Touch(Scene s, Component worm, Component other)
    {
        worm.transform.position = other.transform.position;
        s.Run("0.02");
    }

    public static Vector3 Position(GameObject go) { return go.transform.position; }
}

public class GameTests
{
    [Fact]
    public void Levels()
    {
        Scene s = Play.Begin();
        Assert.Equal(s.game.states[0].startText, s.text.text);
        Assert.False(s.spear.activeSelf);
        s.Run("0.1 Start");
        Assert.False(s.text.enabled);
        s.Run("2.8");
        Assert.Empty(Play.Worms());
        s.Run("0.2");
        Assert.Equal(-18f, Play.Worms().Single().transform.position.y, 0);
        Play.FinishLevel(s);
        Assert.Equal(s.game.states[0].completeText, s.text.text);
        Assert.Equal(2, s.game.totalSpawnedWorms);
        s.Run("0.1 Start");
        Assert.Equal(s.game.states[1].startText, s.text.text);
        Assert.True(s.spear.activeSelf);
    }

    [Fact]
    public void Moving()
    {
        Scene s = Play.Begin();
        PlayerControl control = s.player.GetComponent<PlayerControl>();
        s.Run("1 Horizontal=1");
        Assert.Equal(control.maxRunSpeed, control.currentXSpeed, 1);
        Assert.True(control.facingRight);
        Assert.True(s.player.audio.isPlaying);
        s.Run("1 Horizontal=-1 Walk");
        Assert.Equal(-control.maxWalkSpeed, control.currentXSpeed, 1);
        Assert.False(control.facingRight);
        s.Run("0.2 Jump");
        Assert.True(Play.Position(s.player).y > -1f);
        s.Run("2");
        Assert.Equal(-2f, Play.Position(s.player).y, 3);
        Assert.False(s.player.audio.isPlaying);
    }

    [Fact]
    public void Items()
    {
        Scene s = Play.Begin();
        s.Run("0.3 Horizontal=1");
        Item rock = s.inventory.highlightedItem;
        Assert.Equal("Rock", rock.GetName());
        Assert.Equal(Color.red, rock.GetComponent<SpriteRenderer>().material.color);
        s.Run("0.1 Pick");
        Assert.Same(rock, s.inventory.currentItem);
        s.Run("0.5 Horizontal=-1");
        Assert.Equal(s.inventory.holdPoint.position, rock.transform.position);
        s.Run("0.1 Pick");
        Assert.Null(s.inventory.currentItem);
        s.Run("0.5");
        Assert.Equal(-2.25f, rock.transform.position.y, 3);
        Assert.InRange(rock.transform.position.x - Play.Position(s.player).x, -0.5f, 0.5f);
    }

    [Fact]
    public void AimAndThrow()
    {
        Scene s = Play.Begin();
        ActionsController actions = s.player.GetComponent<ActionsController>();
        s.Run("0.3 Horizontal=1");
        s.Run("0.1 Pick");
        Item rock = s.inventory.currentItem;
        s.Run("0.5 Vertical=1");
        Assert.Equal(1f, actions.aimAngle, 2);
        Assert.True(actions.arrow.gameObject.activeSelf);
        Assert.Equal(Mathf.Sin(1f), (actions.arrow.position - actions.throwPoint.position).y, 3);
        s.Run("0.1 Use");
        Assert.Null(s.inventory.currentItem);
        Assert.False(actions.arrow.gameObject.activeSelf);
        s.Run("0.3");
        Assert.True(rock.transform.position.y > 0f);
        s.Run("3");
        Assert.Equal(-2.25f, rock.transform.position.y, 3);
        Assert.True(rock.transform.position.x > Play.Position(s.player).x + 5f);
        Vector3 rested = rock.transform.position;
        s.Run("0.1 Use");
        Assert.Equal(rested, rock.transform.position);
    }

    [Fact]
    public void Spear()
    {
        Scene s = Play.Begin();
        Play.FinishLevel(s);
        s.Run("0.1 Start");
        s.Run("0.3 Horizontal=-1");
        SpearItem spear = s.spear.GetComponent<SpearItem>();
        Assert.Same(spear, s.inventory.highlightedItem);
        s.Run("0.1 Pick");
        Assert.Same(spear.heldSprite, s.spear.GetComponentInChildren<SpriteRenderer>().sprite);
        Quaternion held = spear.transform.rotation;
        s.Run("0.1 Use");
        Assert.True(spear.thrusting);
        Assert.NotEqual(held, spear.transform.rotation);
        s.Run("0.2");
        Assert.False(spear.thrusting);
    }

    [Fact]
    public void Worms()
    {
        Scene s = Play.Begin();
        WormHead worm = Play.FirstWorm(s);
        Transform[] segments = Object.FindObjectsOfType<SegmentRemains>().Select(r => r.transform).ToArray();
        Assert.Equal(worm.numSegments, segments.Length);
        float shakeDeep = -1f, shakeNear = -1f, surfaced = float.NaN, dived = float.NaN, again = float.NaN, y = -18f;
        bool burst = false;
        for (int i = 0; i < 400 && float.IsNaN(again); i++)
        {
            s.Run("0.1");
            float was = y;
            y = worm.transform.position.y;
            if (y < -10f && y > -11f && shakeDeep < 0f) shakeDeep = s.shake.shakeMultiplicator;
            if (y < -4f && y > -5f && shakeNear < 0f) shakeNear = s.shake.shakeMultiplicator;
            burst |= Object.FindObjectsOfType<Destroyer>().Any();
            if (y > -2.5f && float.IsNaN(surfaced)) surfaced = Time.time;
            if (y < -2.5f && !float.IsNaN(surfaced) && float.IsNaN(dived)) dived = Time.time;
            if (!float.IsNaN(dived) && y > was + 0.1f) again = Time.time;
            for (int j = 0; j < segments.Length; j++)
                Assert.Equal(worm.segmentLength, Vector3.Distance(segments[j].position, j == 0 ? worm.transform.position : segments[j - 1].position), 2);
        }
        Assert.InRange(shakeDeep, 0f, shakeNear - 0.1f);
        Assert.True(burst);
        Assert.True(dived > surfaced);
        Assert.InRange(again - dived, worm.minDelayTime, worm.maxDelayTime + 3f);
    }

    [Fact]
    public void HittingWorms()
    {
        Scene s = Play.Begin();
        s.game.states[0].chanceOfHealth = 1f;
        RockItem rock;
        WormHead worm = Play.HitByRock(s, 1f, out rock);
        Assert.Equal(0f, worm.health);
        Assert.True(rock.hitWorm);
        Assert.Equal(0, s.game.numOfWorms);
        SegmentRemains[] remains = Object.FindObjectsOfType<SegmentRemains>();
        s.Run("0.1");
        Assert.All(remains, r => Assert.False(r.rigidbody2D.isKinematic));
        Assert.Contains(Object.FindObjectsOfType<Item>(), i => i.GetName() == "Health");
        Assert.True(Object.FindObjectsOfType<Destroyer>().Any());
        s.Run("3.1");
        Assert.True(worm == null);
        Assert.All(remains, r => Assert.True(r == null));
    }

    [Fact]
    public void PlayerHealth()
    {
        Scene s = Play.Begin();
        WormHead worm = Play.FirstWorm(s);
        Play.Touch(s, worm, s.player.transform);
        Assert.Equal(3f, s.health.health);
        Assert.Equal(Color.red, s.player.GetComponent<SpriteRenderer>().material.color);
        Assert.Contains("bar=3 ", s.Run("0.1"));
        for (int i = 0; i < 3; i++)
        {
            Play.Away(worm);
            s.Run("1");
            Play.Touch(s, worm, s.player.transform);
        }
        Assert.Equal(0f, s.health.health);
        s.Run("0.1");
        Assert.Equal(s.game.deadText, s.text.text);
        Assert.Equal(Color.red, s.player.GetComponent<SpriteRenderer>().material.color);
        Vector3 dead = Play.Position(s.player);
        s.Run("1 Horizontal=1");
        Assert.Equal(dead, Play.Position(s.player));
    }

    [Fact]
    public void Camera()
    {
        Scene s = Play.Begin();
        Assert.Equal(12f, s.shake.camera.orthographicSize);
        s.Run("1 Horizontal=1");
        Assert.Equal(Play.Position(s.player).x, s.shake.transform.position.x, 3);
        s.player.transform.position = new Vector3(60f, -2f, 0f);
        s.Run("0.1");
        Assert.Equal(40f, s.shake.transform.position.x, 3);
        float quiet = s.shake.audio.volume;
        s.shake.shakeMultiplicator = 1f;
        s.Run("0.5 b");
        Assert.True(s.shake.transform.localPosition.magnitude > 0.01f);
        Assert.True(s.shake.audio.volume > quiet);
        s.Run("0.1 b");
        s.Run("3");
        Assert.True(s.shake.transform.localPosition.magnitude < 0.01f);
    }

    [Fact]
    public void Settings()
    {
        Scene s = Scene.Build();
        s.Run("0.9");
        Assert.False(s.music.enabled);
        s.Run("0.1");
        Assert.True(s.music.enabled);
        s.Run("0.1 m");
        Assert.False(s.music.enabled);
        s.Run("0.1 m");
        Assert.True(s.music.enabled);
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        s.Run("0.5 q");
        s.Run("0.1 q");
        s.Run("1");
        Console.SetOut(console);
        Assert.Equal(new[] { "s1", "s2", "s3" }, output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries)
            .Select(l => Path.GetFileNameWithoutExtension(l.Replace('\\', '/'))));
    }

    [Fact]
    public void Grass()
    {
        Scene s = Play.Begin();
        Transform grass = s.grass.transform;
        Assert.InRange(grass.childCount, 50, 100);
        for (int i = 0; i < grass.childCount; i++)
        {
            Vector3 p = grass.GetChild(i).position;
            Assert.InRange(p.x, -50f, 50f);
            Assert.InRange(p.y, -2.25f - 0.125f, -2.25f);
            if (i > 0)
                Assert.NotEqual(grass.GetChild(i - 1).gameObject.name, grass.GetChild(i).gameObject.name);
        }
    }
}


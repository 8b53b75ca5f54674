using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

//The rules and branches that the game rests on
public class RuleTests
{
    [Fact]
    public void JumpOnlyWhileGrounded()
    {
        Scene s = Play.Begin();
        s.Run("0.1 Jump");
        float rising = s.player.rigidbody2D.velocity.y;
        // A Jump while airborne must add no lift, so upward speed only falls.
        s.Run("0.04 Jump");
        Assert.True(s.player.rigidbody2D.velocity.y < rising);
    }

    [Fact]
    public void ItemBehindIsNotHighlightedAndPickWithNothingNearDoesNothing()
    {
        Scene s = Play.Begin();
        s.Run("0.3 Horizontal=1");
        Item rock = s.inventory.highlightedItem;
        s.Run("0.1 Horizontal=-1");
        Assert.Null(s.inventory.highlightedItem);
        Assert.Equal(Color.white, rock.GetComponent<SpriteRenderer>().material.color);
        s.Run("0.1 Pick");
        Assert.Null(s.inventory.currentItem);
        Assert.False(rock.IsBeingHeld());
    }

    [Fact]
    public void AimStaysWithinEightyDegrees()
    {
        Scene s = Play.Begin();
        ActionsController actions = s.player.GetComponent<ActionsController>();
        s.Run("0.3 Horizontal=1");
        s.Run("0.1 Pick");
        s.Run("2 Vertical=1");
        // The limit is 80 degrees in radians, and holding for 2 s up and 4 s down reaches each
        // limit.
        Assert.Equal(80f * Mathf.PI / 180f, actions.aimAngle, 4);
        s.Run("4 Vertical=-1");
        Assert.Equal(-80f * Mathf.PI / 180f, actions.aimAngle, 4);
    }

    [Fact]
    public void RockHitsAWormOnceAThrow()
    {
        Scene s = Play.Begin();
        RockItem rock;
        WormHead worm = Play.HitByRock(s, 3f, out rock);
        // Zero delay, so only the once-a-throw rule can stop the second hit from counting.
        worm.damageDelay = 0f;
        Assert.Equal(2f, worm.health);
        Assert.Equal(Color.red, worm.GetComponent<SpriteRenderer>().material.color);
        Play.Away(worm);
        s.Run("0.02");
        Play.Touch(s, worm, rock);
        // The rock is still moving, so this touch is within the same throw and health stays at 2.
        Assert.True(rock.rigidbody2D.velocity.magnitude > 0.1f);
        Assert.Equal(2f, worm.health);
    }

    [Fact]
    public void SpearHurtsOnlyWhileThrustingAndThrustsOncePerDelay()
    {
        Scene s = Play.Begin();
        Play.FinishLevel(s);
        s.Run("0.1 Start");
        s.Run("0.3 Horizontal=-1");
        s.Run("0.1 Pick");
        SpearItem spear = (SpearItem)s.inventory.currentItem;
        Transform tip = s.spear.transform.GetChild(1);
        s.Run("0.1 Start");
        s.Run("3");
        WormHead worm = Play.Worms().First();
        worm.health = 3f;
        // A tip touch while not thrusting leaves health at 3, and one thrust costs 2, leaving 1.
        Play.Touch(s, worm, tip);
        Assert.Equal(3f, worm.health);
        Play.Away(worm);
        s.Run("0.02 Use");
        Play.Touch(s, worm, tip);
        Assert.Equal(1f, worm.health);
        // A second Use 0.02 s after the first must not restart the thrust, so it has ended 0.2 s
        // after the first Use.
        s.Run("0.02 Use");
        s.Run("0.16");
        Assert.False(spear.thrusting);
    }

    [Fact]
    public void WormHurtsOnceInDamageDelayAndHealthHealsOnlyBelowFull()
    {
        Scene s = Play.Begin();
        WormHead worm = Play.FirstWorm(s);
        Play.Touch(s, worm, s.player.transform);
        Play.Away(worm);
        s.Run("0.5");
        // Two touches 0.5 s apart cost one point, 4 to 3, because the second falls inside the
        // damage delay.
        Play.Touch(s, worm, s.player.transform);
        Assert.Equal(3f, s.health.health);
        Play.Away(worm);
        Vector3 above = s.player.transform.position + Vector3.up * 2f;
        GameObject heal = (GameObject)Object.Instantiate(worm.healthPrefab, above, Quaternion.identity);
        s.Run("1");
        Assert.Equal(4f, s.health.health);
        Assert.True(heal == null);
        // At full health the pickup is neither used nor destroyed.
        GameObject spare = (GameObject)Object.Instantiate(worm.healthPrefab, above, Quaternion.identity);
        s.Run("1");
        Assert.Equal(4f, s.health.health);
        Assert.True(spare != null);
    }

    [Fact]
    public void WormsComeUpToTheTotalAndStartOnTheLastLevelDoesNothing()
    {
        Scene s = Play.Begin();
        Play.FirstWorm(s).health = 0f;
        s.Run("0.1");
        Assert.Equal(1, s.game.numOfWorms);
        Assert.Equal(2, s.game.totalSpawnedWorms);
        Play.Worms().Single().health = 0f;
        // The worm total is capped at 2, so none come up after the second dies.
        s.Run("3");
        Assert.Empty(Play.Worms());
        Assert.Equal(2, s.game.totalSpawnedWorms);
        s.Run("0.1 Start");
        Play.FinishLevel(s);
        Assert.Equal(s.game.states[1].completeText, s.text.text);
        // Start after the last level keeps the complete text and spawns no worms.
        s.Run("0.1 Start");
        s.Run("4");
        Assert.Equal(s.game.states[1].completeText, s.text.text);
        Assert.Empty(Play.Worms());
    }

    [Fact]
    public void RepeatAfterDeathRestoresHealthAndPlace()
    {
        Scene s = Play.Begin();
        WormHead worm = Play.FirstWorm(s);
        s.health.health = 1f;
        Play.Touch(s, worm, s.player.transform);
        s.Run("0.1");
        Assert.Equal(s.game.deadText, s.text.text);
        s.Run("0.02 Repeat");
        Assert.Equal(new Vector3(0f, -1.5f, 0f), s.player.transform.position);
        Assert.Equal(4f, s.health.health);
        Assert.Equal(Color.white, s.player.GetComponent<SpriteRenderer>().material.color);
        Assert.False(s.text.enabled);
        Assert.True(worm == null);
        s.Run("1 Horizontal=1");
        Assert.True(s.player.transform.position.x > 3f);
    }
}

// The rest of the progress jobs' rules: the health potion, and the caged cat freed by punches.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Same layout as the fireball potion test, with a health potion in its place.
/// </summary>
public class ProgressMorePotions : ProgressWorld
{
    [Fact]
    public void TheHealthPotionRefillsHealthAndGivesNoPowerUp()
    {
        HoldGlobalValues global = null;
        Engine.Build(() =>
        {
            Level(0f);
            global = Carried(1);
            LevelProps.PotionProp(new Vector3(0.8f, 0.3f, 0f), PotionType.HealthPotion);
        });
        Run(30);
        Health health = GameObject.FindWithTag("Player").GetComponentInChildren<Health>();
        health.health = health.previousHealth = 40f;   // hurt earlier, without the hurt's push
        Hold(3, "x");
        Run(30);
        Hold(3, "down");
        Run(30);
        // From 40 the potion brings health to 100, adds no hat and leaves hasFireball at 0.
        Assert.Equal(100f, health.health);
        Assert.True(Object.FindObjectOfType<WizardHat>() == null);
        Assert.Equal(0, global.hasFireball);
        Assert.Empty(Engine.Errors);
    }
}

public class ProgressMoreCage : ProgressWorld
{
    [Fact]
    public void APunchBreaksTheCageAndFreesTheCat()
    {
        GameObject cat = null;
        Engine.Build(() =>
        {
            Level(0f);
            // The cat stands at the cage's x and 0.5 units higher, inside it, so Caged reports
            // isCaged after thirty frames.
            LevelProps.Cage(new Vector3(1.6f, 0f, 0f));
            cat = LevelProps.Cat(new Vector3(1.6f, 0.5f, 0f), 0);
        });
        Run(30);
        Caged caged = cat.GetComponentInChildren<Caged>();
        Assert.True(caged.isCaged);
        Hold(3, "left");
        Hold(3, "x");
        Run(30);
        // The punch both frees the cat and leaves no CageCharacter in the scene.
        Assert.False(caged.isCaged);
        Assert.True(Object.FindObjectOfType<CageCharacter>() == null);
    }
}

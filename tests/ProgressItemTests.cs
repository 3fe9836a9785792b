// J12, J13, J17, J19: the inventory, potions and power-ups, the cat HUD, cat companions and
// speech balloons, each run from its start in the small level of the example's builders.
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressItemJob12Inventory : ProgressWorld
{
    [Fact]
    public void SelectOpensTheInventoryAndASwapsTheHandWithTheSlot()
    {
        // The build callback assigns these locals so the test can read the inventory it built.
        Inventory inv = null;
        Engine.Build(() =>
        {
            Level(0f);
            inv = LevelProps.InventoryParts();
            // Only slot 1 holds an item. One right press from the first slot lands on the key, and
            // the swap has something to take.
            inv.slotItem = new[] { Inv_ItemType.Empty, Inv_ItemType.Key, Inv_ItemType.Empty };
        });
        Run(60);
        Hold(3, "backspace");
        Run(10);
        // Opening the inventory also stops the game, so the show flag and Pause.stop are checked
        // together.
        Assert.True(inv.show.current);
        Assert.True(Object.FindObjectOfType<Pause>().stop);
        Hold(3, "right");
        Run(3);
        // The single right press moved the cursor from slot 0 to slot 1, the key's slot.
        Assert.Equal(1, inv.currentSlot);
        Hold(3, "x");
        Run(3);
        // The swap is an exchange. The empty hand takes the key, and slot 1 takes the hand's
        // Empty.
        Assert.Equal(Inv_ItemType.Key, inv.handItem);
        Assert.Equal(Inv_ItemType.Empty, inv.slotItem[1]);
        Run(60);
        Hold(3, "backspace");
        Run(30);
        Assert.False(inv.show.current);
        // Once the inventory is closed, the hand item exists in the world: the player's
        // PickUpRigidbody must hold an object.
        PickUpRigidbody hands = GameObject.FindWithTag("Player").GetComponentInChildren<PickUpRigidbody>();
        Assert.NotNull(hands.pickedObject);
        // The Key component sits on the parent of the picked object, not on the picked object
        // itself.
        Assert.NotNull(hands.pickedObject.transform.parent.GetComponent<Key>());
        Assert.Empty(Engine.Errors);
    }
}

public class ProgressItemJob13Potions : ProgressWorld
{
    [Fact]
    public void DrinkingTheFireballPotionPutsOnTheHatAndAThrowsAFireball()
    {
        HoldGlobalValues global = null;
        Engine.Build(() =>
        {
            Level(0f);
            // Carried(1) supplies the HoldGlobalValues that the potion's effect writes hasFireball
            // into.
            global = Carried(1);
            // The potion sits 0.8 units right of the player at x 0, and the first x press picks it
            // up.
            LevelProps.PotionProp(new Vector3(0.8f, 0.3f, 0f), PotionType.Fireball);
        });
        Run(30);
        // The x press picks the potion up, and the down press thirty frames later drinks it.
        Hold(3, "x");
        Run(30);
        Hold(3, "down");
        Run(30);
        // The drink has three effects, checked together: a worn WizardHat, hasFireball set to 1,
        // and fireball throwing turned on in the player's MeleeAttack.
        WizardHat hat = Object.FindObjectOfType<WizardHat>();
        Assert.NotNull(hat);
        Assert.True(hat.putOn);
        Assert.Equal(1, global.hasFireball);
        Assert.True(GameObject.FindWithTag("Player").GetComponentInChildren<MeleeAttack>().throwFireball);
        // With the hat worn, the next x press must leave a Fireball in the scene twenty frames
        // later.
        Hold(3, "x");
        Run(20);
        Assert.NotNull(Object.FindObjectOfType<Fireball>());
        Assert.Empty(Engine.Errors);
    }
}

public class ProgressItemJob17CatHud : ProgressWorld
{
    [Fact]
    public void AFreeCatNearThePlayerIsMarkedRescuedAndItsDeathShowsTheSkull()
    {
        Cats cats = null;
        GameObject cat = null;
        Engine.Build(() =>
        {
            Level(0f);
            cats = LevelProps.CatsHud();
            // The cat gets index 1 and stands 2 units from the player. That is near enough for the
            // HUD to mark it rescued within the ninety frames.
            cat = LevelProps.Cat(new Vector3(2f, 0f, 0f), 1);
        });
        Run(90);
        // Icons are indexed by the cat's number, so catIcons[1] must point back at this cat's
        // transform.
        CatIcon icon = cats.catIcons[1];
        Assert.Same(cat.transform, icon.cat);
        Assert.True(icon.rescued.current);
        Assert.True(icon.show.current);
        Assert.True(cats.catSaved.gameObject.activeSelf);
        // No cat with index 0 exists here, and its icon stays unrescued, which shows that rescue
        // is kept per index.
        Assert.False(cats.catIcons[0].rescued.current);

        // Setting health to 0 kills the cat directly, without a hit.
        cat.GetComponentInChildren<Health>().health = 0f;
        Run(120);
        Assert.True(icon.catDead.current);
        Assert.True(cats.catDead.gameObject.activeSelf);
        // After 120 frames the icon is in its dead state, the HUD's catDead object is active and
        // the icon's bone is scaled to zero.
        Assert.Equal(Vector3.zero, icon.bone.localScale);
        Assert.Empty(Engine.Errors);
    }
}

public class ProgressItemJob19Companions : ProgressWorld
{
    [Fact]
    public void AFreedCatWalksAfterThePlayer()
    {
        GameObject cat = null;
        Engine.Build(() =>
        {
            Level(0f);
            // The cat starts 3 units behind the player, at x -3, with index 0.
            cat = LevelProps.Cat(new Vector3(-3f, 0f, 0f), 0);
            // The companion setup is attached to this cat so that it walks after the player.
            LevelProps.Companion(cat);
        });
        Run(30);
        // Holding right for 120 frames carries the player forward. To pass, the cat must have
        // crossed x 0, three units from its start.
        Hold(120, "right");
        Run(60);
        float player = GameObject.FindWithTag("Player").transform.position.x;
        Assert.True(cat.transform.position.x > 0f);
        Assert.Empty(Engine.Errors);
    }
}

public class ProgressItemPowerUps : ProgressWorld
{
    // The level of the test with a saved power-up: StartingPowerup gives back what the island
    // carried over.
    static HoldGlobalValues LevelWithSavedPowerUp(bool fireball, bool wings)
    {
        HoldGlobalValues global = null;
        Engine.Build(() =>
        {
            Level(0f);
            global = Carried(1);
            // The bool arguments become the 0/1 flags that HoldGlobalValues stores. For example,
            // (true, false) gives hasFireball 1 and hasWings 0.
            global.hasFireball = fireball ? 1 : 0;
            global.hasWings = wings ? 1 : 0;
            // At x 30 this potion is left out by the x < 5 filter that finds the dropped potion in
            // AnEnemyGivenAPotionDropsItWhenItDies.
            LevelProps.PotionProp(new Vector3(30f, 0.3f, 0f), PotionType.HealthPotion);
            // StartingPowerup gets both prefabs, so one builder serves either saved flag.
            StartingPowerup start = (new GameObject("Starting Powerup")).AddComponent<StartingPowerup>();
            start.fireballPrefab = Engine.Asset(LevelProps.WizardHat);
            start.wingsPrefab = Engine.Asset(LevelProps.MothWings);
        });
        // After these thirty frames the power-up is on the player and the Starting Powerup object
        // is gone, as the hat test checks.
        Run(30);
        return global;
    }

    [Fact]
    public void ASavedHatComesBackAndAHurtKnocksItOff()
    {
        HoldGlobalValues global = LevelWithSavedPowerUp(true, false);
        GameObject player = GameObject.FindWithTag("Player");
        MeleeAttack attack = player.GetComponentInChildren<MeleeAttack>();
        Assert.NotNull(player.GetComponentInChildren<WizardHat>());
        Assert.True(attack.throwFireball);
        // Unity's overloaded == also counts a destroyed object as null, so this passes once the
        // Starting Powerup object has removed itself.
        Assert.True(GameObject.Find("Starting Powerup") == null);

        // Lowering health directly by 20 counts as a hurt.
        player.GetComponentInChildren<Health>().health -= 20f;
        Run(10);
        // The hurt removes the hat, turns fireball throwing off and clears the saved hasFireball
        // flag.
        Assert.True(Object.FindObjectOfType<WizardHat>() == null);
        Assert.False(attack.throwFireball);
        Assert.Equal(0, global.hasFireball);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SavedWingsComeBackAndBLiftsThePlayerHigherThanAJump()
    {
        HoldGlobalValues global = LevelWithSavedPowerUp(false, true);
        GameObject player = GameObject.FindWithTag("Player");
        MothWings wings = player.GetComponentInChildren<MothWings>();
        Assert.NotNull(wings);
        Assert.True(wings.putOn);
        float top = 0f;
        // The z key is held through 90 manual steps while the player's highest y is tracked. The
        // keys are then cleared so that later frames see no input.
        Engine.Keys.Add("z");
        for (int i = 0; i < 90; i++) { Engine.Step(); top = Mathf.Max(top, player.transform.position.y); }
        Engine.Keys.Clear();
        // Either a flap sound that is playing or a recorded flap toggle time counts as evidence
        // that the wings flapped.
        Assert.True(wings.flapSounds.Any(s => s.isPlaying) || wings.flap.toggledTrueTime > 0f);
        // The "higher than a jump" of the test name is checked as a peak above y 3.
        Assert.True(top > 3f);
        // Flying does not use the wings up: hasWings stays 1.
        Assert.Equal(1, global.hasWings);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnEnemyGivenAPotionDropsItWhenItDies()
    {
        LevelWithSavedPowerUp(false, false);
        // The foe is built by hand with no parent, 0.8 units left of the player.
        GameObject foe = LevelProps.Obj("Foe", new Vector3(-0.8f, 0f, 0f), null);
        foe.AddComponent<DropCollectibles>();
        // The Health is on a child at the foe's position. With destroyOnDeath, the death removes
        // the foe, which the later foe == null check relies on.
        Health foeHealth = (LevelProps.Obj("Health", foe.transform.position, foe.transform)).AddComponent<Health>();
        foeHealth.health = 10f;
        foeHealth.destroyOnDeath = true;
        // The potion prefab must exist before the foe dies and drops.
        LevelProps.PotionPrefab();
        Run(2);
        // BroadcastMessage calls GiveWingsPotion on every component of the foe and its children
        // that has the method.
        foe.BroadcastMessage("GiveWingsPotion");
        foeHealth.health = 0f;
        Run(60);
        Assert.True(foe == null);
        // Single with the x < 5 filter picks the dropped potion and skips the health potion at x
        // 30. It also fails if more than one potion lies there.
        Potion dropped = Object.FindObjectsOfType<Potion>().Single(p => p.transform.position.x < 5f);
        Assert.Equal(PotionType.Wings, dropped.potionType);
        // The dropped potion carries both the Wings potion type and the matching MothWings_Potion
        // inventory type.
        Assert.Equal(Inv_ItemType.MothWings_Potion, dropped.GetComponent<InventoryItem>().itemType);
        Assert.Empty(Engine.Errors);
    }
}

public class ProgressItemInventoryRules : ProgressWorld
{
    [Fact]
    public void SwappingAnEmptyHandWithAnEmptySlotChangesNothingSilently()
    {
        Inventory inv = null;
        Engine.Build(() => { Level(0f); inv = LevelProps.InventoryParts(); });
        Run(60);
        Hold(3, "backspace");
        Run(10);
        // With nothing in the hand or any slot, the up press must leave everything Empty.
        Hold(3, "up");
        Run(3);
        Assert.Equal(Inv_ItemType.Empty, inv.handItem);
        Assert.All(inv.slotItem, s => Assert.Equal(Inv_ItemType.Empty, s));
        // The silent swap sound is what tells "nothing happened" apart from a swap of Empty for
        // Empty.
        Assert.False(inv.swapAudio.isPlaying);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheCarriedSlotsFillTheInventoryOnALevelLoadAndFollowItsSwaps()
    {
        Inventory inv = null;
        HoldGlobalValues global = null;
        Engine.Build(() =>
        {
            // The carried slots are set before any level loads, with a fireball potion in slot 0.
            global = Carried(1);
            global.invSlots = new[] { Inv_ItemType.Fireball_Potion, Inv_ItemType.Empty, Inv_ItemType.Empty };
            // DontDestroyOnLoad keeps the holder alive across the LoadScene below, which replaces
            // the scene's other objects.
            Object.DontDestroyOnLoad(global.gameObject);
        });
        // The Tower scene builds the level and inventory when it loads, so the Inventory starts
        // after the carried values exist.
        Engine.RegisterScene("Tower", () => { Level(0f); LevelProps.InventoryParts(); });
        Engine.LoadScene("Tower");
        Run(60);
        // The inventory is looked up after the load because the scene callback built it.
        inv = Object.FindObjectOfType<Inventory>();
        Assert.Equal(Inv_ItemType.Fireball_Potion, inv.slotItem[0]);
        // Filling a slot from the carried values also creates an item instance for that slot.
        Assert.NotNull(inv.gpSlot_ItemInstance[0]);
        Hold(3, "backspace");
        Run(10);
        // After left, the x press swaps with slot 0. The potion goes to the hand and the carried
        // copy in invSlots[0] becomes Empty, so the holder follows the swap.
        Hold(3, "left");
        Run(3);
        Hold(3, "x");
        Run(3);
        Assert.Equal(Inv_ItemType.Fireball_Potion, inv.handItem);
        Assert.Equal(Inv_ItemType.Empty, global.invSlots[0]);
        // A real swap plays swapAudio, unlike the empty-for-empty case.
        Assert.True(inv.swapAudio.isPlaying);
        Assert.Empty(Engine.Errors);
    }
}

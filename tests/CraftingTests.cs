/*
 * Checks the crafting module two ways: JobTests feed text commands to Program.Run and read its
 * output lines, while RuleTests build a World and call the crafting, inventory, equipment,
 * animator, radial menu and quest parts directly, stepping frames with Time.RunFrame. The recipes
 * assumed: Axe needs Wood x2 and Stone x1 over 2 seconds, Arrow needs Wood x1, Bow needs Wood x3
 * over 3 seconds.
 */
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Animator.Logic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Construction.Presentation;
using ElleLia.VF.Crafting.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Logic;
using ElleLia.VF.Items.Inventory.Logic;
using UnityEngine;
using Xunit;

// The engine stand-in's frame loop is shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    private static string[] Run(params string[] p_commands)
    {
        StringWriter output = new();
        Program.Run(new StringReader(string.Join("\n", p_commands)), output);
        // Empty entries are dropped, so indexes count only non-blank output lines.
        return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void CraftingFromTheMenuTakesMaterialsEquipsTheProductAndBlocksInteractionMeanwhile()
    {
        string[] output = Run("give Wood 4", "give Stone 1", "click Axe", "show", "wait 3", "show");
        Assert.Equal("click Axe: handled True, menu hidden True", output[2]);
        Assert.Contains("may interact False", output[6]);
        // ^5..^3 takes the fifth and fourth lines from the end: Wood 4 - 2 = 2 is left, and Stone
        // 1 - 1 = 0 drops its stack, so Stone isn't listed.
        Assert.Equal(["inventory: Wood 2, Axe 1", "hand: Axe (shown)"], output[^5..^3]);
        Assert.Contains("may interact True", output[^2]);
        // A fresh run has no Wood, so the Bow click is refused and the menu stays open.
        Assert.Equal("click Bow: handled False, menu hidden False", Run("click Bow")[0]);
    }

    [Fact]
    public void TheCancelKeyStopsTheCraftBeforeAnythingIsTakenAndNothingOnceTheTimerHides()
    {
        string[] output = Run("give Wood 4", "give Stone 1", "click Axe", "wait 1", "cancel", "show", "cancel");
        // Cancelling one second into the two-second Axe leaves Wood 4 and Stone 1, so materials
        // aren't taken before the craft ends.
        Assert.Equal(["cancel performed", "inventory: Wood 4, Stone 1", "hand: empty (shown)"], output[5..8]);
        Assert.Contains("timer shown False", output[9]);
        Assert.Equal("cancel ignored", output[^1]);
    }

    [Fact]
    public void TheTimerPanelCountsDownAndHidesTheReticleWhileItShows()
    {
        string[] output = Run("give Wood 3", "click Bow", "show", "wait 3", "show");
        Assert.StartsWith("reticle shown False", output[5]);
        // The values match the time left over Bow's 3 seconds in half-second steps, with the count
        // rounded up: 2.5 left gives 3 and 0.83, 0.5 left gives 1 and 0.17.
        Assert.Equal(["timer 3 fill 0.83", "timer 2 fill 0.67", "timer 2 fill 0.50", "timer 1 fill 0.33", "timer 1 fill 0.17"],
            output[7..12]);
        Assert.StartsWith("reticle shown True, may interact True, timer shown False", output[^2]);
    }

    [Fact]
    public void TheMenuListsEachRecipesResourcesAndLeavesOutLockedOnes()
    {
        // Axe is missing from the first listing while locked and comes first once unlocked.
        Assert.Equal(["Axe locked", "Arrow: Wood x1", "Bow: Wood x3", "Axe unlocked", "Axe: Wood x2, Stone x1", "Arrow: Wood x1", "Bow: Wood x3"],
            Run("lock Axe", "menu", "unlock Axe", "menu"));
    }

    [Fact]
    public void TheQuestNodeCountsOnlyItsBlueprintAndItsRegisterRestoresTheCount()
    {
        string[] output = Run("give Wood 4", "give Stone 1", "click Axe", "wait 3", "click Arrow", "wait 2", "save",
            "click Arrow", "wait 2", "load");
        // The Axe uses Wood 2 and Stone 1 and isn't counted; the first Arrow brings the count to
        // 1/2 before the save, the second to 2/2.
        Assert.Equal(["quest updated: Craft Arrow: 1/2", "quest updated: Craft Arrow: 2/2", "quest objective met"],
            output.Where(x => x.StartsWith("quest u") || x.StartsWith("quest o")));
        // Loading the register saved at 1/2 puts the count back there.
        Assert.Equal("quest loaded: Craft Arrow: 1/2", output[^1]);
    }
}

public class RuleTests
{
    /// <summary>
    /// xUnit builds a new RuleTests, and so a new World, for each test.
    /// </summary>
    private readonly World _world = new();
    private readonly ICraftingObjectManager _crafting;

    public RuleTests() => _crafting = _world.Player.GetElement<ICraftingObjectManager>();

    private IInventoryObjectManager Give(string p_item, int p_amount)
    {
        // Add overwrites this with the stack it fills.
        ItemStack stack = null;
        IInventoryObjectManager inventory = _world.Player.GetElement<IInventoryObjectManager>();
        inventory.Add(new UlongID(_world.Items[p_item].ElementID.Value, 0), ref stack, "", p_amount);
        return inventory;
    }

    private bool Craft(string p_entry, IInventoryObjectManager p_inventory) =>
        _crafting.TryCraftObject(_world.Entries[p_entry].Blueprint, p_inventory);

    private static void Frames(int p_count)
    {
        for (int i = 0; i < p_count; i++)
            Time.RunFrame(0.5f);
    }

    [Fact]
    public void MissingMaterialsAndACanCraftVetoRefuseWithoutStarting()
    {
        IInventoryObjectManager inventory = Give("Wood", 2);
        // Wood 2 without Stone can't make the Axe.
        Assert.False(Craft("Axe", inventory));
        _crafting.CanCraft += () => false;
        // Wood 2 covers the Arrow, so only the CanCraft handler's false refuses it.
        Assert.False(Craft("Arrow", inventory));
        Assert.Null(_crafting.CurrentCrafting);
    }

    [Fact]
    public void MaterialsTakenDuringTheWaitLeaveTheInventoryAndRaiseNoEndEvent()
    {
        Give("Wood", 2);
        IInventoryObjectManager inventory = Give("Stone", 1);
        bool ended = false;
        _crafting.OnCraftEnded += () => ended = true;
        Assert.True(Craft("Axe", inventory));
        // Stone goes during the wait; Frames(6) runs 3 seconds, past the Axe's 2, and at the end
        // nothing is taken, no Axe is made and no end event fires.
        inventory.Remove(_world.Items["Stone"], "", 1);
        Frames(6);
        Assert.False(ended);
        Assert.Null(_crafting.CurrentCrafting);
        Assert.True(inventory.HasItem(_world.Items["Wood"], "", 2));
        Assert.False(inventory.HasItem(_world.Items["Axe"], "", 1));
    }

    [Fact]
    public void AnArrowIsNotEquippedOverAFullQuiverAndTheQuiverShowsOnlyWithABow()
    {
        IEquipmentPlayerManager equipment = _world.Player.GetElement<IEquipmentPlayerManager>();
        ItemStack quivered = new(_world.Items["Arrow"].CreateEntityInstance(_world.Scene, 0, Guid.NewGuid().ToString()), "old");
        equipment.EquipWithAnimation(quivered);
        IInventoryObjectManager inventory = Give("Wood", 4);
        Craft("Arrow", inventory);
        Frames(4);
        Assert.Same(quivered, equipment.GetItemInQuiver());
        Assert.False(equipment.GetQuiverSlot().GO.activeSelf);
        // Wood 4 - 1 for the Arrow leaves exactly the 3 the Bow needs, and Frames(8) gives 4
        // seconds for its 3.
        Craft("Bow", inventory);
        Frames(8);
        Assert.True(equipment.GetQuiverSlot().GO.activeSelf);
    }

    [Fact]
    public void ANonCraftingRadialElementIsNotHandledAndCountsAsAvailable()
    {
        ConstructionUIElementSO element = ScriptableObject.CreateInstance<ConstructionUIElementSO>();
        // A construction element that isn't a crafting entry is left unhandled and counts as
        // available.
        Assert.False(_world.RadialMenu.HandleUIBlueprintClick(element));
        Assert.False(_world.RadialMenu.SetupBlueprintDescription(element, null, null, null, null, null));
        Assert.True(_world.RadialMenu.IsAvailable(element));
    }

    [Fact]
    public void ABlueprintIsNamedAfterItsAssetAndTakesItsOverriddenTime()
    {
        // The expected name keeps its trailing space.
        Assert.Equal("Axe ", _world.Entries["Axe"].Blueprint.ElementName);
        Assert.Equal(2, _world.Entries["Axe"].Blueprint.Time);
        Assert.Equal(3, _world.Entries["Bow"].Blueprint.Time);
    }

    [Fact]
    public void AMissingRequiredElementThrowsAndAMissingOptionalOneIsNull()
    {
        // The crafting manager is taken from the player, not the scene, so the required lookup
        // throws and the optional one gives null.
        Assert.Throws<InvalidOperationException>(() => _world.Scene.GetElement<ICraftingObjectManager>());
        Assert.Null(_world.Scene.GetElement<ICraftingObjectManager>(false));
    }

    [Fact]
    public void ALoopPlaysUntilAnotherIsQueuedAndClearQueueDropsTheQueue()
    {
        IAnimatorObjectManager animator = _world.Player.GetElement<IAnimatorObjectManager>();
        List<string> ended = new();
        animator.OnAnimationEnded += ended.Add;
        AnimationPlayConfiguration loop = new() { PlayMode = PlayMode.Loop };
        animator.Play(_crafting.Config.LoopAnim, loop);
        Frames(4);
        animator.Play(_crafting.Config.EndAnim);
        Frames(4);
        // Loop reports each pass until the queued End takes over, which then reports once.
        Assert.Equal(["Loop", "Loop", "Loop", "End"], ended);
        ended.Clear();
        animator.Play(_crafting.Config.LoopAnim, loop);
        animator.Play(_crafting.Config.StartAnim);
        animator.Play(_crafting.Config.EndAnim, new AnimationPlayConfiguration { ClearQueue = true });
        Frames(4);
        // ClearQueue drops the queued Start, so only End is reported.
        Assert.Equal(["End"], ended);
    }

    [Fact]
    public void ARegisterSavedUnderAnotherGuidIsNotLoaded()
    {
        SaveRegister other = new("another guid");
        other.SetValue(0, 2);
        _world.Quest.Load(other);
        // The register's guid doesn't match the quest's, so its value is ignored and the count
        // stays 0/2.
        Assert.Equal("Craft Arrow: 0/2", _world.Quest.GetObjectiveText());
    }
}

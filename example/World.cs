// Builds, as the editor's assets, scene and views would, what the crafting module needs, through the
// project's own classes.
global using System.Reflection;
global using ElleLia.Core.Animator.Data;
global using ElleLia.Core.Animator.Logic;
global using ElleLia.Core.Architecture.Data;
global using ElleLia.Core.Input.Logic;
global using ElleLia.Core.Management.Logic;
global using ElleLia.Core.UI.Logic;
global using ElleLia.VF.Combat.Logic;
global using ElleLia.VF.Crafting.Data;
global using ElleLia.VF.Crafting.Logic;
global using ElleLia.VF.Crafting.Presentation;
global using ElleLia.VF.Interaction.Logic;
global using ElleLia.VF.Items.Data;
global using ElleLia.VF.Items.Inventory.Equipment.Logic;
global using ElleLia.VF.Items.Inventory.Logic;
global using ElleLia.VF.Movement.Logic;
global using ElleLia.VF.Settlement.Data;
global using ElleLia.VF.UI.Presentation;
global using TMPro;
global using UnityEngine;
global using UnityEngine.UI;
global using Zenject;

/// <summary>
/// Construction order matters because managers fetch their dependencies from containers in their
/// constructors. The coroutine runner and the combat manager must exist before the animator, UI and
/// equipment managers that look them up.
/// </summary>
public class World
{
    public readonly ProjectContainer Project = new();
    public readonly SceneContainer Scene;
    public readonly ObjectContainer Player;
    public readonly Dictionary<string, ItemSchemeSO> Items = new();
    public readonly Dictionary<string, CraftingUIBlueprintSO> Entries = new();
    public readonly CraftingUIBlueprintController RadialMenu = new();
    public readonly CraftingQuestNode Quest;
    public bool MenuHidden;

    /// <summary>
    /// Field initializers run before the constructor body, so these widgets already exist when the
    /// views are built below. Each widget's GameObject name is what PanelElement.GetReference
    /// matches.
    /// </summary>
    public readonly Image Fill = Widget<Image>("Fill"), Reticle = Widget<Image>("Reticle");
    public readonly TextMeshProUGUI TimeText = Widget<TextMeshProUGUI>("Time");
    public readonly PanelReferences TimerView;
    public readonly TextMeshProUGUI ResourceTitle = Widget<TextMeshProUGUI>("Resources title"),
        DescriptionTitle = Widget<TextMeshProUGUI>("Description title"), DescriptionText = Widget<TextMeshProUGUI>("Description");
    public readonly Transform ResourceGroup = new GameObject("Resources").transform, ImagesGroup = new GameObject("Images").transform;

    public World()
    {
        ItemCategorySO arrows = Create<ItemCategorySO>("Arrows"), bows = Create<ItemCategorySO>("Bows");
        // Ids 1 to 5 are distinct. Only Arrow and Bow get categories, and those two categories are
        // handed to the combat config below.
        AddItem("Wood", 1, false);
        AddItem("Stone", 2, false);
        AddItem("Axe", 3, true);
        AddItem("Arrow", 4, true, arrows);
        AddItem("Bow", 5, true, bows);
        ItemsDatabaseSO items = Create<ItemsDatabaseSO>("Items");
        items.Elements = Items.Values.ToArray();
        Project.Databases.AddElement(items);

        CraftingBlueprintsDatabaseSO blueprints = Create<CraftingBlueprintsDatabaseSO>("Blueprints");
        // Menu entries are keyed by product name, so a second blueprint for the same product would
        // replace its entry. Only the bow sets _overrideTime and _time, to 3.
        blueprints.Elements = new[]
        {
            AddBlueprint("Axe", 1, 2, ("Wood", 2), ("Stone", 1)),
            AddBlueprint("Arrow", 5, 1, ("Wood", 1)),
            Set(AddBlueprint("Bow", 1, 5, ("Wood", 3)), "_overrideTime", true, "_time", 3f)
        };
        Project.Databases.AddElement(blueprints);
        // The result is discarded because each manager's base constructor already adds it to the
        // container it was given.
        new CoroutinesProjectManager(Project);

        Scene = new SceneContainer(Project);
        new InputSceneManager(Scene);
        new CombatSceneManager(Scene, Set(Create<CombatConfigSO>("Combat"), "_arrowCategory", arrows, "_bowsCategory", bows));
        new EquipmentSceneManager(Scene);
        DiContainer sceneContext = new();
        sceneContext.BindInstance<ISceneContainer>(Scene);
        sceneContext.Install(ScriptableObject.CreateInstance<CraftingSceneInstaller>());

        // Project.Player is set before the player managers are built, so anything that looks up
        // the player through the project finds it.
        Project.Player = Player = new ObjectContainer(Scene);
        new InventoryPlayerManager(Player);
        new MovementPlayerManager(Player);
        new InteractionObjectManager(Player);
        new AnimatorPlayerManager(Player);
        GameObject quiver = new("Quiver");
        // The quiver starts hidden and the hand shown. Equipping does not change this; only
        // ToggleToolsInHands changes the hand.
        quiver.SetActive(false);
        // This must follow the combat manager, which the constructor fetches from the scene;
        // GetElement would throw without it.
        new EquipmentPlayerManager(Player, new GameObject("Hand"), quiver);
        new AttackerPlayerManager(Player);
        CraftingObjectConfigSO config = Set(Create<CraftingObjectConfigSO>("Crafting"), "_startAnim", Animation("Start", 0.5f),
            "_loopAnim", Animation("Loop", 1), "_endAnim", Animation("End", 0.5f));
        // Install comes after every player manager is added, because it ends by calling
        // InitializeElement on every initializable element already in the player container.
        Player.Install(Set(new GameObject("Player").AddComponent<CraftingObjectInstaller>(), "_config", config));

        TimerView = View("Timer", null, Fill, TimeText);
        TimerView.gameObject.SetActive(false);
        // The UI manager starts every panel inside its constructor, so the views must be built
        // first. The timer view is already hidden when its controller starts.
        new UiSceneManager(Scene, (Create<HUDPanelControllerSchemeSO>("HUD"), View("HUD", Reticle)),
            (Create<CraftingUIControllerSchemeSO>("Timer"), TimerView));

        // Three rows cover the longest material list here, the axe's two.
        for (int i = 0; i < 3; i++)
            Widget<TextMeshProUGUI>("Row").transform.SetParent(ResourceGroup);
        RadialMenu.Initialize(Scene, () => MenuHidden = true, Array.Empty<ItemSchemeSO>());

        // Entries["Arrow"] exists because its blueprint was added above. Initialize must precede
        // Enable, which passes on the container that Initialize stored.
        Quest = Set(Create<CraftingQuestNode>("Craft arrows"), "_blueprint", Entries["Arrow"].Blueprint, "_amount", 2);
        Quest.Initialize(Player);
        Quest.Enable();
    }

    /// <summary>
    /// A repeated name overwrites the earlier item in Items.
    /// </summary>
    private void AddItem(string p_name, uint p_id, bool p_equippable, ItemCategorySO p_category = null) =>
        Items[p_name] = Set(Create<ItemSchemeSO>(p_name), "_elementID", new UintID { Value = p_id },
            "_data", Set(new ItemData(), "_name", p_name), "_itemCategory", p_category, "_equippable", p_equippable);

    // The production scheme, its blueprint and the blueprint's radial-menu entry.
    private CraftingBlueprintSO AddBlueprint(string p_product, int p_amount, float p_time, params (string Item, int Amount)[] p_materials)
    {
        // Items[x.Item] throws for a name not added yet, so every material must be an item created
        // earlier.
        NeededMaterial[] materials = p_materials.Select(x => Set(new NeededMaterial(), "_itemReference",
            Set(new ItemReference(), "_itemScheme", Items[x.Item], "_amount", x.Amount))).ToArray();
        WorkStationItemSchemeSO scheme = Set(Create<WorkStationItemSchemeSO>(p_product), "_itemScheme", Items[p_product],
            "_amount", p_amount, "_productionTime", p_time, "_neededMaterials", materials);
        CraftingBlueprintSO blueprint = Set(Create<CraftingBlueprintSO>(p_product + "_Blueprint"), "_craftedItemProductionScheme", scheme);
        Entries[p_product] = Set(Create<CraftingUIBlueprintSO>(p_product), "_blueprint", blueprint);
        return blueprint;
    }

    private static AnimationDataSO Animation(string p_name, float p_length) => Set(Create<AnimationDataSO>(p_name), "_length", p_length);

    /// <summary>
    /// The asset name matters: the animator reports finished animations by it, and blueprint assets
    /// get a "_Blueprint" suffix on it.
    /// </summary>
    private static T Create<T>(string p_name) where T : ScriptableObject, new()
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = p_name;
        return asset;
    }

    private static T Widget<T>(string p_name) where T : Component, new() => new GameObject(p_name).AddComponent<T>();

    private static PanelReferences View(string p_name, params Component[] p_elements) =>
        Set(Widget<PanelReferences>(p_name), "_panelElements",
            p_elements.Select(x => Set(new PanelElement(), "_references", new[] { x })).ToArray());

    // Sets private serialized fields as Unity's loader does, from pairs of field name and value.
    private static T Set<T>(T p_target, params object[] p_fields)
    {
        // Even indexes hold field names and odd indexes hold values. An odd count makes p_fields[i
        // + 1] go out of range on the last name.
        for (int i = 0; i < p_fields.Length; i += 2)
        {
            Type type = p_target.GetType();
            FieldInfo field;
            // GetField with NonPublic finds private fields only on the exact type, so the loop
            // climbs base types to reach fields declared on a base class. A name found nowhere
            // ends with type null and a NullReferenceException.
            while ((field = type.GetField((string)p_fields[i], BindingFlags.Instance | BindingFlags.NonPublic)) == null)
                type = type.BaseType;
            // SetValue throws when the value's type does not fit the field.
            field.SetValue(p_target, p_fields[i + 1]);
        }

        return p_target;
    }
}

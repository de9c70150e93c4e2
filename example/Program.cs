// The start: plays the engine's part for the crafting module, reading one command a line.
using System.Globalization;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Items.Inventory.Equipment.Data;

public static class Program
{
    /// <summary>
    /// Main only binds the loop to the console. Run takes any reader and writer, so the same loop
    /// can be driven from a string or a file.
    /// </summary>
    public static void Main() => Run(Console.In, Console.Out);

    public static void Run(TextReader p_input, TextWriter p_output)
    {
        // This is set first so that float.TryParse in "wait 1.5" and the "0.00" format of the fill
        // amount both use a dot, whatever the machine's culture is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        World world = new();
        InventoryPlayerManager inventory = world.Player.GetElement<InventoryPlayerManager>();
        IEquipmentPlayerManager equipment = world.Player.GetElement<IEquipmentPlayerManager>();
        InputSceneManager input = world.Scene.GetElement<InputSceneManager>();
        ICraftingSceneManager craftingScene = world.Scene.GetElement<ICraftingSceneManager>();
        SaveRegister saved = null;
        world.Quest.OnUpdate += () => p_output.WriteLine($"quest updated: {world.Quest.GetObjectiveText()}");
        world.Quest.OnProcess += () => p_output.WriteLine("quest objective met");

        for (string line; (line = p_input.ReadLine()) != null;)
        {
            // Empty entries are dropped, so a blank or all-space line gives an empty array,
            // command is null and the null case skips the line; repeated spaces between words are
            // ignored too.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A missing second word becomes an empty string rather than null, because
            // Dictionary.TryGetValue throws on a null key.
            string command = words.FirstOrDefault(), name = words.ElementAtOrDefault(1) ?? "";
            world.Items.TryGetValue(name, out ItemSchemeSO item);
            world.Entries.TryGetValue(name, out CraftingUIBlueprintSO entry);
            switch (command)
            {
                case null:
                    break;
                // This case needs a known item and a whole-number third word. "give Wood 3"
                // matches, while "give Wood" or "give Leaf 3" falls to the unknown-command line.
                case "give" when item != null && int.TryParse(words.ElementAtOrDefault(2), out int amount):
                    ItemStack stack = null;
                    // The id gets variant 0, so its value equals the item's id; for example, Wood
                    // gives 1. stack starts null and is passed by ref, and the next line prints
                    // whatever stack Add left in it.
                    inventory.Add(new UlongID(item.ElementID.Value, 0), ref stack, "", amount);
                    p_output.WriteLine($"{name}: {stack.Amount}");
                    break;
                case "menu":
                    foreach (CraftingUIBlueprintSO available in world.Entries.Values.Where(world.RadialMenu.IsAvailable))
                    {
                        world.RadialMenu.SetupBlueprintDescription(available, world.ResourceTitle, world.ResourceGroup,
                            world.ImagesGroup, world.DescriptionTitle, world.DescriptionText);
                        // After setup, this reads back the resource rows and lists only the active
                        // ones, so rows the setup left hidden are not printed.
                        var rows = Enumerable.Range(0, world.ResourceGroup.childCount).Select(x => world.ResourceGroup.GetChild(x).gameObject);
                        p_output.WriteLine($"{available.name}: {string.Join(", ", rows.Where(x => x.activeSelf).Select(x => x.GetComponent<TextMeshProUGUI>().text))}");
                    }
                    break;
                case "click" when entry != null:
                    // The flag is cleared before each click, so the printed value tells whether
                    // this click ran the hide callback that World passed to RadialMenu.Initialize.
                    world.MenuHidden = false;
                    bool handled = world.RadialMenu.HandleUIBlueprintClick(entry);
                    p_output.WriteLine($"click {name}: handled {handled}, menu hidden {world.MenuHidden}");
                    break;
                case "wait" when float.TryParse(name, out float seconds):
                    // Time advances in fixed 0.5 s frames until the total reaches the request.
                    // "wait 1.2" runs frames at 0, 0.5 and 1.0, which is three frames or 1.5 s;
                    // zero or a negative number runs none.
                    for (float time = 0; time < seconds; time += 0.5f)
                    {
                        Time.RunFrame(0.5f);
                        if (world.TimerView.gameObject.activeSelf)
                            p_output.WriteLine($"timer {world.TimeText.text} fill {world.Fill.fillAmount:0.00}");
                    }
                    break;
                case "cancel":
                    // This goes through the same gate as device input, so it prints "cancel
                    // ignored" when no EnableUiInput subscriber answers true.
                    p_output.WriteLine(input.PerformUiAction(input.UiInputLayout.Cancel) ? "cancel performed" : "cancel ignored");
                    break;
                // The when guard covers both words, so "lock" or "unlock" with an unknown name
                // goes to default. Appending "ed" below gives "locked" or "unlocked".
                case "lock" or "unlock" when entry != null:
                    if (command == "lock")
                        craftingScene.AddBlueprintToLocked(entry.Blueprint);
                    else
                        craftingScene.RemoveBlueprintFromLocked(entry.Blueprint);
                    p_output.WriteLine($"{name} {command}ed");
                    break;
                case "save":
                    saved = world.Quest.Save();
                    p_output.WriteLine("quest saved");
                    break;
                case "load":
                    // Each save replaces the previous register, so only the latest snapshot can be
                    // loaded.
                    if (saved != null)
                        world.Quest.Load(saved);
                    p_output.WriteLine(saved == null ? "nothing saved" : $"quest loaded: {world.Quest.GetObjectiveText()}");
                    break;
                case "show":
                    p_output.WriteLine($"inventory: {string.Join(", ", inventory.Stacks.Select(x => $"{x.Item.Scheme.Data.Name} {x.Amount}"))}");
                    p_output.WriteLine(Slot("hand", equipment.GetHandSlot()));
                    p_output.WriteLine(Slot("quiver", equipment.GetQuiverSlot()));
                    p_output.WriteLine($"reticle shown {world.Reticle.gameObject.activeSelf}, may interact {world.Player.GetElement<InteractionObjectManager>().CanInteractNow}, " +
                        $"timer shown {world.TimerView.gameObject.activeSelf}");
                    p_output.WriteLine($"quest: {world.Quest.GetObjectiveText()}");
                    break;
                default:
                    p_output.WriteLine($"unknown command or name: {line}");
                    break;
            }
        }
    }

    /// <summary>
    /// The slot is reported as shown or hidden from its own object's active state, which equipping
    /// an item does not change.
    /// </summary>
    private static string Slot(string p_name, EquipmentSlot p_slot) =>
        $"{p_name}: {(p_slot.HasItem ? p_slot.ItemStack.Item.Scheme.Data.Name : "empty")} ({(p_slot.GO.activeSelf ? "shown" : "hidden")})";
}

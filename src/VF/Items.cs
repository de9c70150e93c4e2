/*
 * Models item assets, runtime items and a player's inventory of item stacks. An ItemSchemeSO kept
 * in the ItemsDatabaseSO creates an Item or EquippableItem, and an ItemStack holds one such item
 * with a data string and an amount. InventoryPlayerManager keeps one list of stacks and locates a
 * stack by scheme plus data. Add, HasItem and Remove all go through that lookup, so while stacks
 * enter only through Add, each scheme and data pair has at most one stack.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Data;
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
    public class ItemCategorySO : ScriptableObject { }

    [Serializable]
    public class ItemData
    {
        [SerializeField] private string _name = default;

        public string Name => _name;
    }

    public class ItemSchemeSO : DatabaseElementSO
    {
        [SerializeField] private ItemData _data = default;
        [SerializeField] private ItemCategorySO _itemCategory = default;
        [SerializeField] private bool _equippable = default;

        public ItemData Data => _data;
        public ItemCategorySO ItemCategory => _itemCategory;

        /// <summary>
        /// Returns an EquippableItem when the asset is marked equippable, else a plain Item; either
        /// one parses p_guid, so it must be a valid GUID string or Guid.Parse throws
        /// FormatException.
        /// </summary>
        public Item CreateEntityInstance(ISceneContainer p_scene, int p_variant, string p_guid) =>
            _equippable ? new EquippableItem(this, p_guid) : new Item(this, p_guid);
    }

    public class ItemsDatabaseSO : DatabaseSO<ItemSchemeSO>
    {
        [field: SerializeField] public override ItemSchemeSO[] Elements { get; set; } = default;
    }

    [Serializable]
    public class ItemReference
    {
        [SerializeField] private ItemSchemeSO _itemScheme = default;
        /// <summary>
        /// Defaults to 1, so a reference with no amount set asks for a single item.
        /// </summary>
        [SerializeField] private int _amount = 1;

        public ItemSchemeSO ItemScheme => _itemScheme;
        public int GetAmount() => _amount;
    }

    public class Item
    {
        public Item(ItemSchemeSO p_scheme, string p_guid)
        {
            Scheme = p_scheme;
            GUID = Guid.Parse(p_guid);
        }

        public ItemSchemeSO Scheme { get; }
        public Guid GUID { get; }
        public ItemCategorySO ItemCategory => Scheme.ItemCategory;
    }

    public class EquippableItem : Item, IEquippableItem
    {
        public EquippableItem(ItemSchemeSO p_scheme, string p_guid) : base(p_scheme, p_guid) { }
    }

    public class ItemStack
    {
        public ItemStack(Item p_item, string p_data)
        {
            Item = p_item;
            Data = p_data;
        }

        public Item Item { get; }
        public string Data { get; }
        /// <summary>
        /// Starts at 0; a new stack gets its first amount from Add.
        /// </summary>
        public int Amount { get; set; }
    }
}

namespace ElleLia.VF.Items.Inventory.Logic
{
    public interface IInventoryObjectManager
    {
        bool HasItems(ItemReference[] p_items);
        bool HasItem(ItemSchemeSO p_scheme, string p_data, int p_amount);
        void Remove(ItemSchemeSO p_scheme, string p_data, int p_amount);
        void Add(UlongID p_id, ref ItemStack p_stack, string p_data, int p_amount);
    }

    public class InventoryPlayerManager : LogicManager<IObjectContainer>, IInventoryObjectManager
    {
        private readonly ItemsDatabaseSO _itemsDb;

        public InventoryPlayerManager(IObjectContainer p_container) : base(p_container)
        {
            _itemsDb = p_container.Scene.Project.Databases.GetElement<ItemsDatabaseSO>();
        }

        public List<ItemStack> Stacks { get; } = new();

        /// <summary>
        /// Only stacks with empty data count, so items held under other data are ignored; an empty
        /// array gives true.
        /// </summary>
        public bool HasItems(ItemReference[] p_items) => p_items.All(x => HasItem(x.ItemScheme, "", x.GetAmount()));

        /// <summary>
        /// A missing stack gives null, and null &gt;= p_amount is false, so the answer is false
        /// even for an amount of 0; a stack of 3 asked for 4 is false too.
        /// </summary>
        public bool HasItem(ItemSchemeSO p_scheme, string p_data, int p_amount) => Find(p_scheme, p_data)?.Amount >= p_amount;

        public void Remove(ItemSchemeSO p_scheme, string p_data, int p_amount)
        {
            // Expects the stack to exist (check HasItem first); with none, stack is null and the
            // next line throws NullReferenceException.
            ItemStack stack = Find(p_scheme, p_data);
            stack.Amount -= p_amount;
            // Amount isn't clamped: removing 3 from 2 leaves -1 and the stack is dropped all the
            // same.
            if (stack.Amount <= 0)
                Stacks.Remove(stack);
        }

        // Adds to the stack of the scheme with that id, or to a new one, and hands that stack back.
        public void Add(UlongID p_id, ref ItemStack p_stack, string p_data, int p_amount)
        {
            // The cast keeps the low 32 bits as the scheme's ElementID and the shift below takes
            // the high 32 bits as the variant, so 0x0000000200000005 picks element 5, variant 2;
            // First throws InvalidOperationException when no scheme matches.
            ItemSchemeSO scheme = _itemsDb.Elements.First(x => x.ElementID.Value == (uint)p_id.Value);
            // Whatever the caller passed in is overwritten here.
            p_stack = Find(scheme, p_data);
            if (p_stack == null)
            {
                p_stack = new ItemStack(scheme.CreateEntityInstance(Container.Scene, (int)(p_id.Value >> 32),
                    Guid.NewGuid().ToString()), p_data);
                Stacks.Add(p_stack);
            }

            p_stack.Amount += p_amount;
        }

        /// <summary>
        /// Schemes compare by reference and data by string equality, so "" and null are different
        /// data.
        /// </summary>
        private ItemStack Find(ItemSchemeSO p_scheme, string p_data) =>
            Stacks.FirstOrDefault(x => x.Item.Scheme == p_scheme && x.Data == p_data);
    }
}

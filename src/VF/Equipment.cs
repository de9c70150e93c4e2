/*
 * Keeps the player's hand and quiver slots, each pairing a GameObject with an optional item stack.
 * Equipping sends a stack to the quiver when its category is the combat config's arrow category,
 * and to the hand otherwise, replacing whatever the slot held. Equipping does not change either
 * object's visibility, and showing or hiding tools only toggles the hand's GameObject. The manager
 * reads the combat manager from the scene when constructed, so that manager must already be
 * registered.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Combat.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Data;
using UnityEngine;

namespace ElleLia.VF.Items.Inventory.Equipment.Data
{
    public interface IEquippableItem { }

    public class EquipmentSlot
    {
        public EquipmentSlot(GameObject p_go) => GO = p_go;

        public GameObject GO { get; }
        public ItemStack ItemStack { get; set; }
        /// <summary>
        /// An empty slot means a null stack, not a stack with zero amount.
        /// </summary>
        public bool HasItem => ItemStack != null;
    }
}

namespace ElleLia.VF.Items.Inventory.Equipment.Logic
{
    public interface IEquipmentSceneManager { }

    public class EquipmentSceneManager : LogicManager<ISceneContainer>, IEquipmentSceneManager
    {
        public EquipmentSceneManager(ISceneContainer p_container) : base(p_container) { }
    }

    public interface IEquipmentPlayerManager
    {
        void EquipWithAnimation(ItemStack p_stack);
        void ToggleToolsInHands(bool p_show, bool p_animate);
        ItemStack GetItemInQuiver();
        EquipmentSlot GetHandSlot();
        EquipmentSlot GetQuiverSlot();
    }

    public class EquipmentPlayerManager : LogicManager<IObjectContainer>, IEquipmentPlayerManager
    {
        private readonly ICombatSceneManager _combat;
        private readonly EquipmentSlot _hand;
        private readonly EquipmentSlot _quiver;

        public EquipmentPlayerManager(IObjectContainer p_container, GameObject p_hand, GameObject p_quiver) : base(p_container)
        {
            _combat = p_container.Scene.GetElement<ICombatSceneManager>();
            _hand = new EquipmentSlot(p_hand);
            _quiver = new EquipmentSlot(p_quiver);
        }

        public void EquipWithAnimation(ItemStack p_stack) =>
            (p_stack.Item.ItemCategory == _combat.Config.ArrowCategory ? _quiver : _hand).ItemStack = p_stack;

        public void ToggleToolsInHands(bool p_show, bool p_animate) => _hand.GO.SetActive(p_show);

        public ItemStack GetItemInQuiver() => _quiver.ItemStack;
        public EquipmentSlot GetHandSlot() => _hand;
        public EquipmentSlot GetQuiverSlot() => _quiver;
    }
}

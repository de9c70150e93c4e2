/*
 * Holds the item categories that mark arrows and bows and exposes them through a scene manager;
 * equipment compares against ArrowCategory to put arrows in the quiver. The attacker manager only
 * registers the player as an attacker.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Items.Data;
using UnityEngine;

namespace ElleLia.VF.Combat.Logic
{
    public class CombatConfigSO : ScriptableObject
    {
        [SerializeField] private ItemCategorySO _arrowCategory = default;
        [SerializeField] private ItemCategorySO _bowsCategory = default;

        public ItemCategorySO ArrowCategory => _arrowCategory;
        public ItemCategorySO BowsCategory => _bowsCategory;
    }

    public interface ICombatSceneManager
    {
        CombatConfigSO Config { get; }
    }

    public class CombatSceneManager : LogicManager<ISceneContainer>, ICombatSceneManager
    {
        /// <summary>
        /// The config is stored as given, with no null check.
        /// </summary>
        public CombatSceneManager(ISceneContainer p_container, CombatConfigSO p_config) : base(p_container) => Config = p_config;

        public CombatConfigSO Config { get; }
    }

    public interface IAttackerPlayer { }

    public class AttackerPlayerManager : LogicManager<IObjectContainer>, IAttackerPlayer
    {
        public AttackerPlayerManager(IObjectContainer p_container) : base(p_container) { }
    }
}

/*
 * Holds the optional animations the crafting manager plays: start and loop when a craft begins,
 * and end when it finishes or is cancelled.
 */
using ElleLia.Core.Animator.Data;
using UnityEngine;

namespace ElleLia.VF.Crafting.Data
{
    [CreateAssetMenu(menuName = "Configs/Crafting/Crafting Object Config")]
    public class CraftingObjectConfigSO : ScriptableObject
    {
        [SerializeField] private AnimationDataSO _startAnim = default;
        [SerializeField] private AnimationDataSO _loopAnim = default;
        [SerializeField] private AnimationDataSO _endAnim = default;

        public AnimationDataSO StartAnim => _startAnim;
        public AnimationDataSO LoopAnim => _loopAnim;
        public AnimationDataSO EndAnim => _endAnim;
    }
}

// Stand-in for the game's player movement and interaction systems: only what the crafting module
// calls of them.
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Helpers;
using UnityEngine;

namespace ElleLia.VF.Movement.Logic
{
    public class MovementPlayerManager : LogicManager<IObjectContainer>, IMovementPlayerManager
    {
        public MovementPlayerManager(IObjectContainer p_container) : base(p_container) { }

        public void Reset() => Debug.Log("Movement reset");
    }
}

namespace ElleLia.VF.Interaction.Logic
{
    public class InteractionObjectManager : LogicManager<IObjectContainer>, IInteractionObjectManager
    {
        public InteractionObjectManager(IObjectContainer p_container) : base(p_container) { }

        public event BoolDelegate CanInteract;

        public bool CanInteractNow => CanInteract == null || CanInteract.InvokeAllMembers(BoolDelegateOperation.And);
    }
}

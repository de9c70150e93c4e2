/*
 * Declares two player logic contracts on an IObjectContainer: one resets movement, the other
 * raises a CanInteract event of BoolDelegate.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Helpers;

namespace ElleLia.VF.Movement.Logic
{
    public interface IMovementPlayerManager : ILogicManager<IObjectContainer>
    {
        void Reset();
    }
}

namespace ElleLia.VF.Interaction.Logic
{
    public interface IInteractionObjectManager : ILogicManager<IObjectContainer>
    {
        event BoolDelegate CanInteract;
    }
}

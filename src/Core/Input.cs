/*
 * Lets UI actions fire only through the scene's input manager, which polls the EnableUiInput
 * delegate with Or before raising the action's OnPerformed event.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Helpers;

namespace ElleLia.Core.Input.Logic
{
    public interface IInputSceneManager
    {
        event BoolDelegate EnableUiInput;
        UiInputLayout UiInputLayout { get; }
    }

    public class UiInputLayout
    {
        public InputAction Cancel { get; } = new();
    }

    public class InputAction
    {
        public event Action OnPerformed;

        /// <summary>
        /// Perform is internal, so only this assembly, through PerformUiAction, can raise the
        /// action.
        /// </summary>
        internal void Perform() => OnPerformed?.Invoke();
    }

    public class InputSceneManager : LogicManager<ISceneContainer>, IInputSceneManager
    {
        public InputSceneManager(ISceneContainer p_container) : base(p_container) { }

        public event BoolDelegate EnableUiInput;

        public UiInputLayout UiInputLayout { get; } = new();

        // Called by the input device; a UI action is performed only while some EnableUiInput subscriber answers true.
        public bool PerformUiAction(InputAction p_action)
        {
            // With no subscribers at all, the action is refused. With several, each one is asked,
            // so answers true and false give true.
            if (EnableUiInput == null || !EnableUiInput.InvokeAllMembers(BoolDelegateOperation.Or))
                return false;

            p_action.Perform();
            return true;
        }
    }
}

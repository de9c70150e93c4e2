
/*
 * Combines the bool answers of a multicast delegate's subscribers with And or Or.
 */
namespace ElleLia.Helpers
{
    public delegate bool BoolDelegate();

    public enum BoolDelegateOperation
    {
        And,
        Or
    }

    public static class BoolDelegateExtensions
    {
        // Calls every subscriber, then combines their answers.
        public static bool InvokeAllMembers(this BoolDelegate p_delegate, BoolDelegateOperation p_operation)
        {
            // Example: answers false, true give true with Or and false with And. A null delegate
            // throws here, so callers check for null.
            bool[] answers = p_delegate.GetInvocationList().Select(x => ((BoolDelegate)x)()).ToArray();
            return p_operation == BoolDelegateOperation.And ? answers.All(x => x) : answers.Any(x => x);
        }
    }
}

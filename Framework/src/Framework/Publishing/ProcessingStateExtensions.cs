/*
 * Reports whether a state has any of the listed flags, testing them in order and stopping at the
 * first match; an empty list gives false and a null list throws.
 */
using System.Collections.Generic;

namespace Framework.Publishing {
    public static class ProcessingStateExtensions {
        public static bool HasAny(this ProcessingState ProcessingState, List<ProcessingState> States) {
            bool result = false;

            for (int i = 0; i < States.Count && !result; result = ProcessingState.HasFlag(States[i]), i++) { }

            return (result);
        }
    }
}

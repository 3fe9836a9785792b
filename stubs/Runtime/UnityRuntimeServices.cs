// Stand-in for the UnityScript runtime's UnityScript.Lang.UnityRuntimeServices, which converted
// UnityScript `for (x in collection)` loops call.
// What it does: GetEnumerator walks anything enumerable (a UnityScript Array, a System.Array, a
// legacy Animation component - its AnimationStates -, any IEnumerable; null walks nothing) and
// Update is the loop's write-back of the loop variable: for a UnityScript Array it stores the
// value in the current slot (which matters only for value types; for objects it is the same
// reference), for every other collection it does nothing.
// What it does not do: no other members of the original class.

using System;
using System.Collections;

namespace UnityScript.Lang
{
    public static class UnityRuntimeServices
    {
        public static IEnumerator GetEnumerator(object obj)
        {
            if (obj == null)
            {
                return System.Array.Empty<object>().GetEnumerator();
            }
            if (obj is IEnumerable enumerable)
            {
                return enumerable.GetEnumerator();
            }
            if (obj is IEnumerator enumerator)
            {
                return enumerator;
            }
            throw new ArgumentException("Cannot iterate over a " + obj.GetType().FullName + ": it is not enumerable.", nameof(obj));
        }

        public static void Update(IEnumerator enumerator, object newValue)
        {
            if (enumerator is Array.Enumerator arrayEnumerator)
            {
                arrayEnumerator.ReplaceCurrent(newValue);
            }
        }
    }
}

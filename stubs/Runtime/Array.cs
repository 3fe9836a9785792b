// Stand-in for the UnityScript runtime's UnityScript.Lang.Array: UnityScript's dynamic,
// untyped list. Like the original it is a System.Collections.CollectionBase (the game casts it
// to CollectionBase and IList and calls Clear/RemoveAt/Count from there), holds any object
// (null too), grows with Add/Push/push, reads and writes by index, enumerates, turns into a
// typed System.Array with ToBuiltin, and is made from a System.Array by implicit conversion.
// What it does not do: the rest of the JavaScript-style API (Pop, Shift, Unshift, Splice, Concat,
// Join, Sort, Reverse, Remove, setting length...) - the game's scripts do not call them.

using System;
using System.Collections;

namespace UnityScript.Lang
{
    public class Array : CollectionBase, IEnumerable
    {
        // Bumped when elements are added or removed (not when one is replaced), so an
        // enumeration notices the list changing under it while a foreach write-back
        // (UnityRuntimeServices.Update) may still replace the current element.
        private int structureVersion;

        public Array()
        {
        }

        /// <summary>
        /// An Array holding the given items. A single System.Array argument has its elements
        /// copied in, as UnityScript's `new Array(someArray)` does.
        /// </summary>
        public Array(params object[] items)
        {
            if (items == null)
            {
                return;
            }
            if (items.Length == 1 && items[0] is System.Array source)
            {
                AddAll(source);
                return;
            }
            AddAll(items);
        }

        /// <summary>The number of elements.</summary>
        public int length
        {
            get { return InnerList.Count; }
        }

        public object this[int index]
        {
            get { return InnerList[index]; }
            set { InnerList[index] = value; }
        }

        public void Add(object value)
        {
            InnerList.Add(value);
            structureVersion++;
        }

        /// <summary>Appends the value and returns the new length.</summary>
        public int Push(object value)
        {
            Add(value);
            return InnerList.Count;
        }

        /// <summary>Lower-case spelling of Push, as UnityScript also allows.</summary>
        public int push(object value)
        {
            return Push(value);
        }

        /// <summary>
        /// A new System.Array of the given element type holding this Array's elements, each
        /// coerced to that type (so boxed numbers of another numeric type still fit an int[] or
        /// float[]). A null element in a value-type array stays the type's default. An element
        /// that cannot be made to fit throws InvalidCastException, as in Unity.
        /// </summary>
        public System.Array ToBuiltin(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            System.Array result = System.Array.CreateInstance(type, InnerList.Count);
            for (int i = 0; i < InnerList.Count; i++)
            {
                object element = Boo.Lang.Runtime.RuntimeServices.Coerce(InnerList[i], type);
                if (element == null)
                {
                    continue;
                }
                result.SetValue(element, i);
            }
            return result;
        }

        /// <summary>A System.Array (for example the result of GetComponentsInChildren) as an Array.</summary>
        public static implicit operator Array(System.Array source)
        {
            if (source == null)
            {
                return null;
            }
            Array result = new Array();
            result.AddAll(source);
            return result;
        }

        /// <summary>
        /// Enumerates the elements in order. Used by foreach and by
        /// UnityRuntimeServices.GetEnumerator; UnityRuntimeServices.Update writes back through it.
        /// </summary>
        public new IEnumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        // CollectionBase rejects null through IList unless told otherwise; an Array holds null.
        protected override void OnValidate(object value)
        {
        }

        protected override void OnInsertComplete(int index, object value)
        {
            structureVersion++;
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            structureVersion++;
        }

        protected override void OnClearComplete()
        {
            structureVersion++;
        }

        private void AddAll(IEnumerable items)
        {
            foreach (object item in items)
            {
                InnerList.Add(item);
            }
            structureVersion++;
        }

        /// <summary>
        /// Walks the Array by index. It can replace the element it stands on
        /// (UnityRuntimeServices.Update) and throws if elements are added or removed meanwhile.
        /// </summary>
        internal sealed class Enumerator : IEnumerator
        {
            private readonly Array owner;
            private readonly int version;
            private int index = -1;

            internal Enumerator(Array owner)
            {
                this.owner = owner;
                version = owner.structureVersion;
            }

            public object Current
            {
                get
                {
                    if (index < 0 || index >= owner.InnerList.Count)
                    {
                        throw new InvalidOperationException("Enumeration has not started or has already finished.");
                    }
                    return owner.InnerList[index];
                }
            }

            public bool MoveNext()
            {
                CheckVersion();
                if (index < owner.InnerList.Count)
                {
                    index++;
                }
                return index < owner.InnerList.Count;
            }

            public void Reset()
            {
                CheckVersion();
                index = -1;
            }

            internal void ReplaceCurrent(object value)
            {
                CheckVersion();
                if (index < 0 || index >= owner.InnerList.Count)
                {
                    throw new InvalidOperationException("Enumeration has not started or has already finished.");
                }
                owner.InnerList[index] = value;
            }

            private void CheckVersion()
            {
                if (version != owner.structureVersion)
                {
                    throw new InvalidOperationException("Collection was modified; enumeration operation may not execute.");
                }
            }
        }
    }
}

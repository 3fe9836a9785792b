// Stand-in for the UnityScript/Boo runtime: namespace anchors only.
// The game's files say `using Boo.Lang;` and `using UnityScript;` but take nothing from those
// namespaces. These empty internal classes just make sure both namespaces exist; they add no
// public types, so nothing in them can clash with the game's own class names.
// Not provided: anything else from Boo.Lang or UnityScript (collections, macros, compiler support).

namespace Boo.Lang
{
    internal static class BooLangNamespaceAnchor
    {
    }
}

namespace UnityScript
{
    internal static class UnityScriptNamespaceAnchor
    {
    }
}

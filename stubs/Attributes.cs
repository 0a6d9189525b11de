// Stand-ins for the inspector attributes of Unity (UnityEngine) and of Odin Inspector
// (Sirenix.OdinInspector) that the scripts carry. They only describe the editor; like in a built
// game, they do nothing.
using System;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class MultilineAttribute : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }
}

namespace Sirenix.OdinInspector
{
    public class TypeInfoBoxAttribute : Attribute
    {
        public TypeInfoBoxAttribute(string message) { }
    }

    public class InfoBoxAttribute : Attribute
    {
        public InfoBoxAttribute(string message) { }
    }

    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition, object optionalValue) { }
    }

    public class ShowInInspectorAttribute : Attribute
    {
    }
}

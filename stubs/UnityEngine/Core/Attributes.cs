// Stand-in for the Unity engine: the attributes that the code puts on its classes and fields (read by the editor, inert here but for RequireComponent).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed partial class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed partial class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract partial class PropertyAttribute : Attribute { public int order { get; set; } }
    public partial class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string pHeader) { header = pHeader; } }
    public partial class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string pTooltip) { tooltip = pTooltip; } }
    public partial class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float pMin, float pMax) { min = pMin; max = pMax; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type pType) { m_Type0 = pType; }
        public RequireComponent(Type pType0, Type pType1) { m_Type0 = pType0; m_Type1 = pType1; }
        public RequireComponent(Type pType0, Type pType1, Type pType2) { m_Type0 = pType0; m_Type1 = pType1; m_Type2 = pType2; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed partial class DefaultExecutionOrder : Attribute { public int order { get; } public DefaultExecutionOrder(int pOrder) { order = pOrder; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed partial class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed partial class ContextMenu : Attribute { public ContextMenu(string pName) { } public ContextMenu(string pName, bool pValidate) { } }
}

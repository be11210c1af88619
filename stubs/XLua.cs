// A stand-in for XLua's marker attributes, which no registry serves; they mark classes for
// XLua's code generation and do nothing here.
using System;

namespace XLua
{
    public enum GenFlag
    {
        No
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class HotfixAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class LuaCallCSharpAttribute : Attribute
    {
        public LuaCallCSharpAttribute(GenFlag flag)
        {
        }
    }
}

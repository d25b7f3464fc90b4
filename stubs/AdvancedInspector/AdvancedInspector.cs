// Stand-in for Advanced Inspector's attributes; they only mark members for the editor and do nothing here.
using System;

namespace AdvancedInspector
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AdvancedInspectorAttribute : Attribute { }

    public class InspectAttribute : Attribute { }

    public class GroupAttribute : Attribute
    {
        public string name;
        public GroupAttribute(string name) { this.name = name; }
    }
}

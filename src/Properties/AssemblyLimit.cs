/*
 * Two assembly-level attributes, AssemblyLimitFrom and AssemblyLimitTo, each store one string that
 * is set through the constructor and read through Value.
 */
using System;

namespace Patch.Properties
{
    [AttributeUsage(AttributeTargets.Assembly)]
    internal class AssemblyLimitFrom : Attribute
    {
        public string Value { get; private set; }

        public AssemblyLimitFrom(string value)
        {
            Value = value;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    internal class AssemblyLimitTo : Attribute
    {
        public string Value { get; private set; }

        public AssemblyLimitTo(string value)
        {
            Value = value;
        }
    }
}

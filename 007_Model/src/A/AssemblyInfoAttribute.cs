/*
 * Declares an assembly-only attribute that accepts a string constructor argument and discards it.
 */
using System;

namespace A
{
    [AttributeUsage(AttributeTargets.Assembly)]
    class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {}
    }
}

/*
 * Internal marker attribute in System.Runtime.CompilerServices with only an empty constructor.
 */
using System;

namespace System.Runtime.CompilerServices
{
    internal sealed class IsReadOnlyAttribute : Attribute
    {
        public IsReadOnlyAttribute()
        {
        }
    }
}

/*
 * Internal marker attribute with no members beyond an empty constructor.
 */
using System;

namespace Microsoft.CodeAnalysis
{
	internal sealed class EmbeddedAttribute : Attribute
	{
		public EmbeddedAttribute() { }
	}
}

/*
 * Repeatable assembly attribute whose string constructor argument is accepted and discarded.
 */
using System;

namespace AssemblyMetadata
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class AssemblyMetadataAttribute : Attribute
	{
		public AssemblyMetadataAttribute(string value)
		{
		}
	}
}

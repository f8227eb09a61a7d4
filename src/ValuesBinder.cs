/*
 * Restricts deserialization to one type: BindToType returns it when the full type name matches,
 * ignores the assembly name, and throws otherwise.
 */
using System;
using System.Runtime.Serialization;

namespace MemoryMap
{
    internal sealed class ValuesBinder : SerializationBinder
    {
        private readonly Type allowedType;

        public ValuesBinder(Type allowedType)
        {
            this.allowedType = allowedType;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == allowedType.FullName) return allowedType;
            throw new SerializationException("Unexpected type: " + typeName);
        }
    }
}

using System;
using System.Runtime.Serialization;

namespace MemoryMap
{
    /// <summary>
    /// Binds deserialized types to a single expected type, so a BinaryFormatter fed from shared
    /// memory can only produce that one class.
    /// </summary>
    internal sealed class ValuesBinder : SerializationBinder
    {
        private readonly Type allowedType;

        public ValuesBinder(Type allowedType)
        {
            this.allowedType = allowedType;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the full type name is compared and the assembly name is ignored, so a writer
            // built from another assembly still binds as long as the namespace and class names
            // match.
            if (typeName == allowedType.FullName)
            {
                return allowedType;
            }
            // Any other type name aborts deserialization. The caller's empty catch then keeps the
            // previous snapshot.
            throw new SerializationException("Unexpected type in shared memory: " + typeName);
        }
    }
}

using System;
using System.Runtime.Serialization;
namespace MemoryMap
{
    /// <summary>
    /// Restricts deserialization to the one Values type this binder was built for, so bytes in a
    /// shared block can only become that record. Only the type name is compared; the assembly name
    /// is ignored.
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
            if (typeName == allowedType.FullName)
            {
                return allowedType;
            }
            // Any other type name ends the read here. The read methods catch this and keep their
            // previous record.
            throw new SerializationException("Unexpected type in shared memory: " + typeName);
        }
    }
}

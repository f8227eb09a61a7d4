using System;
using System.Runtime.Serialization;

namespace MemoryMap {
    /// <summary>
    /// Restricts deserialization to the one type given to the constructor; only the full type name
    /// is compared and the assembly name is ignored.
    /// </summary>
    internal sealed class ValuesBinder : SerializationBinder {
        private readonly Type allowedType;

        public ValuesBinder(Type allowedType) {
            this.allowedType = allowedType;
        }

        public override Type BindToType(string assemblyName, string typeName) {
            if (typeName == allowedType.FullName) {
                return allowedType;
            }

            // Throwing here aborts Deserialize, and each read catches that and keeps its last
            // snapshot.
            throw new SerializationException("Unexpected type in shared memory: " + typeName);
        }
    }
}

using System;

namespace FullSerializer {
  public enum fsMemberSerialization {
    /// <summary>
    /// Only members marked with the [SerializeField] attribute will be serialized.
    /// </summary>
    OptIn,

    /// <summary>
    /// Members marked with the [NonSerialized] attribute will not be serialized.
    /// </summary>
    OptOut,

    /// <summary>
    /// Serializes all public, non-attributed fields and properties.
    /// </summary>
    Default,
  }
}

using System;

namespace Vaporware.Guards
{
  /// <summary>
  /// An attribute that tags classes and interfaces with a unique id and an optional name.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class |
                  AttributeTargets.Interface,
                  Inherited = false, AllowMultiple = true)]
  internal sealed class GuardAttribute : Attribute
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GuardAttribute"/> class.
    /// </summary>
    public GuardAttribute()
        : this(Guid.Empty.ToString(), null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GuardAttribute"/> class.
    /// </summary>
    /// <param name="id">The id.</param>
    public GuardAttribute(string id)
        : this(id, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GuardAttribute"/> class.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <param name="name">The name.</param>
    public GuardAttribute(string id, string name)
    {
      // An empty id is rejected the same way as null, so both surface as ArgumentNullException.
      if(string.IsNullOrEmpty(id))
      {
        throw new ArgumentNullException("id", "id is required for a guard attribute.");
      }

      Guid tempId;
      // TryParse accepts the usual GUID text forms, with or without hyphens or braces, so
      // differently written ids yield equal Guid values.
      if(!Guid.TryParse(id, out tempId))
      {
        throw new ArgumentException("id needs to be a valid guid");
      }
      ID = tempId;
      // Name is stored as given and may stay null; no check applies to it.
      Name = name;
    }

    /// <summary>
    /// Gets the Id.
    /// </summary>
    public Guid ID
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets the Name.
    /// </summary>
    public string Name
    {
      get;
      private set;
    }
  }
}

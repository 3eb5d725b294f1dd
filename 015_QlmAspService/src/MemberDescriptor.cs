/*
 * Holds reflection data for one member: flag bits, parameter and field descriptors, layout
 * numbers, a default value, naming, and its owner and method. Each boolean property reads or
 * writes one flag in the shared flags field and leaves the other flags unchanged.
 */
using System.Reflection;

internal sealed class MemberDescriptor : ReflectionMemberBase {
	/// <summary>
	/// Backing bits for the Is properties. Assigning this field directly replaces all of those
	/// flags at once.
	/// </summary>
	public MemberAttributes flags;
	public ParameterDescriptor[] parameters;
	public FieldDescriptor[] fields;
	public int size;
	public long offset;
	public object defaultValue;
	public object tag;
	public string namespaceName;
	public bool isMarked;
	public bool isSigned;
	public string fullName;
	internal MemberOwner owner;
	internal MethodBase method;

	public bool IsExported {
		// True only when every bit of the Exported mask is set in flags.
		get { return (flags & MemberAttributes.Exported) == MemberAttributes.Exported; }
		set {
			// Setting true ORs the bit in, and setting false ANDs with its complement, so the
			// other flags keep their values.
			if (value)
				flags |= MemberAttributes.Exported;
			else
				flags &= ~MemberAttributes.Exported;
		}
	}

	/// <summary>
	/// Works the same way as IsExported, but for the Hidden bit.
	/// </summary>
	public bool IsHidden {
		get { return (flags & MemberAttributes.Hidden) == MemberAttributes.Hidden; }
		set {
			if (value)
				flags |= MemberAttributes.Hidden;
			else
				flags &= ~MemberAttributes.Hidden;
		}
	}

	public bool IsDeprecated {
		get { return (flags & MemberAttributes.Deprecated) == MemberAttributes.Deprecated; }
		set {
			if (value)
				flags |= MemberAttributes.Deprecated;
			else
				flags &= ~MemberAttributes.Deprecated;
		}
	}

	public bool IsRequired {
		get { return (flags & MemberAttributes.Required) == MemberAttributes.Required; }
		set {
			if (value)
				flags |= MemberAttributes.Required;
			else
				flags &= ~MemberAttributes.Required;
		}
	}

	public bool IsOptional {
		get { return (flags & MemberAttributes.Optional) == MemberAttributes.Optional; }
		set {
			if (value)
				flags |= MemberAttributes.Optional;
			else
				flags &= ~MemberAttributes.Optional;
		}
	}

	/// <summary>
	/// Works the same way as IsExported, but for the Internal bit.
	/// </summary>
	public bool IsInternal {
		get { return (flags & MemberAttributes.Internal) == MemberAttributes.Internal; }
		set {
			if (value)
				flags |= MemberAttributes.Internal;
			else
				flags &= ~MemberAttributes.Internal;
		}
	}

	/// <summary>
	/// Passes the name to the base class. Fields not set here keep their default values: null, zero
	/// or false.
	/// </summary>
	public MemberDescriptor (string name) : base (name)
	{
		// Size starts at 8 instead of 0.
		size = 8;
	}
}

using System;

namespace QlmLicenseLib
{
	/// <summary>
	/// A qlm argument.
	/// </summary>
	[Serializable]
	public class QlmArgument : IQlmArgument
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="QlmArgument"/> class.
		/// </summary>
		public QlmArgument()
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="QlmArgument"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		public QlmArgument(string name, string value)
		{
			// Type stays null here, and query-string parsing never sets it either.
			Name = name;
			Value = value;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QlmArgument"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		/// <param name="_type">The type.</param>
		public QlmArgument(string name, string value, string _type)
		{
			Name = name;
			Value = value;
			// Type is stored for callers but is not read by any lookup or conversion in this
			// library.
			Type = _type;
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>
		/// The value.
		/// </value>
		public string Value { get; set; }

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>
		/// The type.
		/// </value>
		public string Type { get; set; }
	}
}

using System;
using System.Xml.Serialization;

namespace QlmServerUtils
{
	///=======================================================================================================
	/// <summary>
	/// E-mail template with a name, file location, subject and body
	/// </summary>
	public class QlmEmailTemplate
	{
		/// <summary>
		/// Name drives both display and sort order, so renaming a template can move it within a
		/// sorted list.
		/// </summary>
		private string name_;
		private string fullPath_;
		private string subject_;
		private string body_;
		/// <summary>
		/// A new template starts unticked until Selected is set.
		/// </summary>
		private bool selected_ = false;

		///=======================================================================================================
		/// <summary>
		/// Value Name Property
		/// </summary>
		public string Name
		{
			get
			{
				return name_;
			}

			set
			{
				name_ = value;
			}
		}

		///=======================================================================================================
		/// <summary>
		/// Full path of the template file
		/// </summary>
		public string FullPath
		{
			get
			{
				return fullPath_;
			}

			set
			{
				fullPath_ = value;
			}
		}

		///=======================================================================================================
		/// <summary>
		/// Subject of the e-mail
		/// </summary>
		public string Subject
		{
			get
			{
				return subject_;
			}

			set
			{
				subject_ = value;
			}
		}

		///=======================================================================================================
		/// <summary>
		/// Body of the e-mail
		/// </summary>
		public string Body
		{
			get
			{
				return body_;
			}

			set
			{
				body_ = value;
			}
		}

		///=======================================================================================================
		/// <summary>
		/// Whether the template is selected
		/// </summary>
		public bool Selected
		{
			get
			{
				return selected_;
			}

			set
			{
				selected_ = value;
			}
		}


		///=======================================================================================================
		/// <summary>
		/// Returns the name of the template
		/// </summary>
		public override string ToString()
		{
			// Lists show a template by this value, so it returns null until Name is set.
			return Name;
		}

		///=======================================================================================================
		/// <summary>
		/// Compares two templates by name
		/// </summary>
		public int CompareTo(Object x)
		{
			QlmEmailTemplate template = x as QlmEmailTemplate;
			// String.Compare here is culture-sensitive and case-aware, so order follows the
			// current culture's rules; a null Name sorts before any non-null name, and two null
			// names compare as equal.
			return String.Compare(this.Name, template.Name);
		}
	}
}

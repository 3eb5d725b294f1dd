using System;
using System.Data.SqlClient;

namespace QlmServerUtils
{
	/// <summary>
	/// Represents a license model with its ID and caption
	/// </summary>
	public class QlmLicenseModel : IComparable<QlmLicenseModel>
	{
		private string _licenseModelCaption;
		private int _id;

		/// <summary>
		/// Initializes a new instance of the QlmLicenseModel class
		/// </summary>
		/// <param name="id">The unique identifier for the license model</param>
		/// <param name="caption">The display caption for the license model</param>
		public QlmLicenseModel(int id, string caption)
		{
			_id = id;
			_licenseModelCaption = caption;
		}

		/// <summary>
		/// Returns the caption of the license model
		/// </summary>
		/// <returns>The license model caption</returns>
		public override string ToString()
		{
			return this.Caption;
		}

		/// <summary>
		/// Compares this license model with another by ID
		/// </summary>
		/// <param name="other">The license model to compare with</param>
		/// <returns>Comparison result</returns>
		public int CompareTo(QlmLicenseModel other)
		{
			// Any instance sorts after null.
			if (other == null) return 1;
			// Ordering by Id means sorting a list ignores the order in which captions were added.
			return this._id.CompareTo(other._id);
		}

		/// <summary>
		/// Compares another object's text with the caption of this license model
		/// </summary>
		/// <param name="obj">The object to compare with</param>
		/// <returns>Comparison result</returns>
		public int CompareTo(object obj)
		{
			// The argument's text is compared to this caption, with the operands reversed from the
			// usual order, so the sign is inverted relative to CompareTo(QlmLicenseModel). A null
			// obj throws.
			return obj.ToString().CompareTo(this.ToString());
		}

		public string Caption
		{
			get { return _licenseModelCaption; }
			set { _licenseModelCaption = value; }
		}

		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// Checks if this license model requires expiry criteria
		/// </summary>
		/// <returns>True if expiry criteria is required</returns>
		public bool LicenseModelRequiresExpiryCriteria()
		{
			// Ids 0, 1, 4 and 7 match the Node Locked, Floating, Permanent Floating and Permanent
			// Cloud entries in QlmLicenseModelMgr. Every other id, including -1, needs an expiry
			// date.
			switch (this._id)
			{
				case 0:
				case 1:
				case 4:
				case 7:
					return false;
				default:
					return true;
			}
		}
	}
}

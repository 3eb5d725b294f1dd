/*
 * Holds a table name and a byte array as plain properties over private fields, with no checks,
 * copying or decompression in this class.
 */
namespace QlmWebService.Controllers
{
	public class _UpdateDataSetRequest
	{
		// Data set table name
		private string _UpdateDataSetRequest_eTable;
		public string eTable
		{
			get
			{
				return _UpdateDataSetRequest_eTable;
			}
			set
			{
				_UpdateDataSetRequest_eTable = value;
			}
		}

		// Compressed data set to send
		private byte[] _UpdateDataSetRequest_compressedDataSet;
		/// <summary>
		/// The same array instance is stored and returned, so later edits by the caller show
		/// through; null is allowed.
		/// </summary>
		public byte[] compressedDataSet
		{
			get
			{
				return _UpdateDataSetRequest_compressedDataSet;
			}
			set
			{
				_UpdateDataSetRequest_compressedDataSet = value;
			}
		}
	}
}

/*
 * Holds a table name, a byte array and an append flag as plain properties over private fields,
 * with no checks, copying or decompression in this class.
 */
namespace QlmWebService.Controllers
{
	public class _UpdateDataSetExRequest
	{
		// Data set table name
		private string _UpdateDataSetExRequest_eTable;
		public string eTable
		{
			get
			{
				return _UpdateDataSetExRequest_eTable;
			}
			set
			{
				_UpdateDataSetExRequest_eTable = value;
			}
		}

		// Compressed data set to send
		private byte[] _UpdateDataSetExRequest_compressedDataSet;
		/// <summary>
		/// The array reference is stored and returned as is, so the caller's later edits to its
		/// bytes carry through.
		/// </summary>
		public byte[] compressedDataSet
		{
			get
			{
				return _UpdateDataSetExRequest_compressedDataSet;
			}
			set
			{
				_UpdateDataSetExRequest_compressedDataSet = value;
			}
		}

		/// <summary>
		/// Defaults to false when never assigned, and nothing in this class acts on the flag.
		/// </summary>
		private bool _UpdateDataSetExRequest_append;
		public bool append
		{
			get
			{
				return _UpdateDataSetExRequest_append;
			}
			set
			{
				_UpdateDataSetExRequest_append = value;
			}
		}
	}
}

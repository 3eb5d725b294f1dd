/*
 * An exception that carries only a message string, adding nothing to System.Exception.
 */
namespace HtmlAgilityPack
{
	public class HtmlWebException : System.Exception
	{
		public HtmlWebException(string message) : base(message)
		{
		}
	}
}

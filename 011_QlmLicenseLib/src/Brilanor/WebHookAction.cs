/*
 * Holds the data for one web hook action in public fields, including a list of related actions of
 * the same type.
 */
using System.Collections.Specialized;
using System.Collections.Generic;
namespace Brilanor
{
#pragma warning disable 1591

	public class WebHookAction
	{
		public string name = null;
		public NameValueCollection NameValues = null;
		public string urlArgs = null;
		public bool sendMail=false;
		public string emailTemplate=null;
		public string keys=null;
		public string message=null;
		public string email=null;
		public string company=null;
		public bool actionCompleted=false;
		/// <summary>
		/// Starts as an empty list rather than null, so related actions can be added without first
		/// creating it.
		/// </summary>
		public List<WebHookAction> relatedActions=new List<WebHookAction>();
  
	}
	
#pragma warning restore 1591
}

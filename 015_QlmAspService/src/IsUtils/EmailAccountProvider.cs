// Written for the build: the mail providers, as 002_QlmWebService/src/PelreBex/EmailAccountEnums.cs
// declares them, under the namespace that every caller uses (IsUtils: parts 002, 009, 011 and 015). That file stays
// out: its other enum, ImagesEmbedding, is built from 006 as IsUtils.ImagesEmbedding.
namespace IsUtils
{
	/// <summary>
	/// Outlook is 0, so an unset provider reads as Outlook.
	/// </summary>
	public enum EmailAccountProvider
	{
		Outlook,
		Smtp,
		MicrosoftGraphApi,
		GmailApi
	}
}

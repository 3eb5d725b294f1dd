/*
 * Sends a command or reads a response over the stream that ImapStreamProvider supplies for this
 * notifier, then passes each response with that stream to ResponseWriter.Write before returning
 * it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MailKit.Net.Imap {
	partial class ImapEventNotifier : IDisposable
	{
		internal async ValueTask<ImapResponse> SendCommandAsync (string command, CancellationToken cancellationToken)
		{
			var response = await ImapCommandSender.SendAsync (ImapStreamProvider.GetStream (this), command, cancellationToken).ConfigureAwait (false);

			// Write runs only after the await completes, so if SendAsync throws, nothing is
			// written and the exception reaches the caller.
			ResponseWriter.Write (ImapStreamProvider.GetStream (this), response);

			return response;
		}

		internal async ValueTask<ImapResponse> ReadResponseAsync (CancellationToken cancellationToken)
		{
			var response = await ImapResponseReader.ReadAsync (ImapStreamProvider.GetStream (this), cancellationToken).ConfigureAwait (false);

			ResponseWriter.Write (ImapStreamProvider.GetStream (this), response);

			return response;
		}
	}
}

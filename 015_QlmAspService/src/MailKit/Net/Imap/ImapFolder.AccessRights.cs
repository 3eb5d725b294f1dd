using System;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using MimeKit;
using MimeKit.IO;

using MailKit.Search;

namespace MailKit.Net.Imap {
	/// <summary>
	/// An IMAP folder.
	/// </summary>
	/// <remarks>
	/// An enumeration of <see cref="MimeKit.MimeMessage"/> instances may be obtained
	/// by simply iterating over the <see cref="ImapFolder"/>. The enumerator will fetch
	/// a <see cref="MimeKit.MimeMessage"/> for each message in the folder.
	/// </remarks>
	public partial class ImapFolder : MailFolder, IImapFolder
	{
		/// <summary>
		/// Asynchronously gets the Access Control List (ACL) for the folder.
		/// </summary>
		/// <remarks>
		/// Asynchronously gets the Access Control List (ACL) for the folder.
		/// </remarks>
		/// <returns>The access control list.</returns>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <exception cref="System.OperationCanceledException">
		/// The operation was canceled via the cancellation token.
		/// </exception>
		/// <exception cref="System.ObjectDisposedException">
		/// The folder has been disposed.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// The folder is not currently open.
		/// </exception>
		/// <exception cref="ImapProtocolException">
		/// The server's response contained unexpected tokens.
		/// </exception>
		/// <exception cref="ImapCommandException">
		/// The server replied to the command with a failure response.
		/// </exception>
		public override async Task<AccessControlList> GetAccessControlListAsync (CancellationToken cancellationToken = default)
		{
			// The command is queued first and run afterwards. The list is built from the responses
			// collected on the command only after the engine has finished running it.
			var command = QueueGetAccessControlListCommand (cancellationToken);

			await Engine.RunAsync (command).ConfigureAwait (false);

			return ProcessGetAccessControlListResponse (command);
		}

		/// <summary>
		/// Asynchronously gets the access rights for the specified authentication identifier.
		/// </summary>
		/// <remarks>
		/// Asynchronously gets the access rights for the specified authentication identifier.
		/// </remarks>
		/// <returns>The access rights.</returns>
		/// <param name="name">The name.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <exception cref="System.OperationCanceledException">
		/// The operation was canceled via the cancellation token.
		/// </exception>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="name"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="System.ObjectDisposedException">
		/// The folder has been disposed.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// The folder is not currently open.
		/// </exception>
		/// <exception cref="ImapProtocolException">
		/// The server's response contained unexpected tokens.
		/// </exception>
		/// <exception cref="ImapCommandException">
		/// The server replied to the command with a failure response.
		/// </exception>
		public override async Task<AccessRights> GetAccessRightsAsync (string name, CancellationToken cancellationToken = default)
		{
			// Queued, run, then read from the command's responses, in that order, as for the
			// access control list.
			var command = QueueGetAccessRightsCommand (name, cancellationToken);

			await Engine.RunAsync (command).ConfigureAwait (false);

			return ProcessGetAccessRightsResponse (command);
		}

		/// <summary>
		/// Enumerates through all of the messages in the folder in forward order.
		/// </summary>
		/// <remarks>
		/// <para>Enumerates through all of the messages in the folder in forward order.</para>
		/// <para>The folder must be opened (using any of the befores specified folder
		/// open methods) prior to calling this method.</para>
		/// </remarks>
		/// <returns>The enumerator.</returns>
		/// <exception cref="System.ObjectDisposedException">
		/// The folder has been disposed.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// The folder is not currently open.
		/// </exception>
		/// <exception cref="ImapProtocolException">
		/// The server's response contained unexpected tokens.
		/// </exception>
		/// <exception cref="ImapCommandException">
		/// The server replied to the command with a failure response.
		/// </exception>
		/// <example>
		/// <code language="c#" source="Examples/ImapExamples.cs" region="EnumerateMessages"/>
		/// </example>
		public IEnumerator<MimeMessage> GetEnumerator ()
		{
			// Because this is an iterator, this check runs on the first MoveNext rather than when
			// GetEnumerator is called, so an unopened folder throws there.
			CheckState (true, false);

			// Count is read again on every pass, so messages added or removed during enumeration
			// change where the loop stops. Each fetch is synchronous and cannot be canceled.
			for (int index = 0; index < Count; index++)
				yield return GetMessage (index, CancellationToken.None, null);
		}

		async Task<MimeEntity> GetEntityAsync (UniqueId uid, string name, CancellationToken cancellationToken = default, ITransferProgress? progress = null)
		{
			FolderSyncState? xover = null;
			string[]? tokens = null;
			ChainedStream? stream = null;
			bool persistent = false;

			// The sync state and tokens produced while queuing must be handed back to response
			// processing, which fills in the stream and the persistence flag.
			var command = QueueGetStreamCommand (uid, name, cancellationToken, progress, out xover, out tokens);

			try {
				await Engine.RunAsync (command).ConfigureAwait (false);

				ProcessGetStreamResponse (command, xover, uid, tokens, ref stream, ref persistent);
			} finally {
				// Released whether the command succeeds or throws. Parsing below needs only the
				// stream and the persistence flag, not the sync state.
				xover.Dispose ();
			}

			var entity = await ParseEntityAsync (stream, persistent, cancellationToken).ConfigureAwait (false);

			// An empty name means the whole message was fetched. Only then is the fetched-message
			// event raised; fetching a single part never raises it.
			if (name.Length == 0)
				OnMessageFetched (entity);

			return entity;
		}

		async Task<MimeEntity> GetEntityAsync (int index, string name, CancellationToken cancellationToken = default, ITransferProgress? progress = null)
		{
			FolderSyncState? xover = null;
			string[]? tokens = null;
			ChainedStream? stream = null;
			bool persistent = false;

			// Same queue, run and process sequence as the unique id overload, but the message is
			// addressed by its position in the folder.
			var command = QueueGetStreamCommand (index, name, cancellationToken, progress, out xover, out tokens);

			try {
				await Engine.RunAsync (command).ConfigureAwait (false);

				ProcessGetStreamResponse (command, xover, index, tokens, ref stream, ref persistent);
			} finally {
				// Released on both success and failure, before the stream is parsed.
				xover.Dispose ();
			}

			var entity = await ParseEntityAsync (stream, persistent, cancellationToken).ConfigureAwait (false);

			if (name.Length == 0)
				OnMessageFetched (entity);

			return entity;
		}
	}
}

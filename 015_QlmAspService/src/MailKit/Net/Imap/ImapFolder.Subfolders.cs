/*
 * Looks up one named child folder, lists child folders and streams fetched message data to a
 * callback, all asynchronously. Each method first prepares a command through a helper, runs it on
 * Engine, then reads the results from that command. When results are ambiguous or unresolved, an
 * extra lookup pass runs over the collected folders before anything is returned.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

using MimeKit;
using MimeKit.Utils;

using MailKit.Search;

namespace MailKit.Net.Imap {
	/// <summary>
	/// An IMAP folder.
	/// </summary>
	/// <remarks>
	/// Represents an IMAP folder, which contains zero or more messages
	/// as well as zero or more subfolders.
	/// </remarks>
	public partial class ImapFolder : MailFolder, IImapFolder {
		#region IMailFolder implementation
		public override async Task<IMailFolder> GetSubfolderAsync (string name, CancellationToken cancellationToken)
		{
			ImapEngine command = null;
			List<ImapFolder> matches = null;
			string fullName = null;
			string encodedName = null;
			ImapFolder folder = null;

			// A false result means no command is run: the folder set by preparation is returned,
			// or, if none was set, not-found is thrown with the name as passed in.
			if (!ImapFolderLookupHelper.PrepareLookup (this, name, cancellationToken, ref command, ref matches, ref fullName, ref encodedName, ref folder)) {
				if (folder == null)
					throw InstanceHolder5582.CreateFolderNotFoundException (name);

				return folder;
			}

			await ImapCommandFactory.RunAsync (Engine, command).ConfigureAwait (false);

			folder = ImapChildFolderResolver.Resolve (this, command, matches, encodedName);

			// The extra lookup runs when more than one folder matched or none resolved, and it
			// runs before the not-found check on fullName.
			if (matches.Count > 1 || folder == null)
				await ImapUidRequestBuilder.LookupFoldersAsync (Engine, matches, cancellationToken).ConfigureAwait (false);

			if (folder == null)
				throw InstanceHolder5582.CreateFolderNotFoundException (fullName);

			return folder;
		}

		public override async Task<IList<IMailFolder>> GetSubfoldersAsync (StatusItems items, bool subscribedOnly, CancellationToken cancellationToken)
		{
			ImapEngine command = null;
			List<ImapFolder> list = null;
			bool requestStatus = false;
			bool unresolved = false;

			// False means there is nothing to list, so an empty array is returned without
			// contacting the server.
			if (!ImapSubfolderListHelper.PrepareList (this, items, subscribedOnly, cancellationToken, ref command, ref list, ref requestStatus))
				return Array.Empty<IMailFolder> ();

			await ImapCommandFactory.RunAsync (Engine, command).ConfigureAwait (false);

			var children = ImapSubfolderCollector.Collect (this, command, list, ref unresolved);

			if (unresolved)
				await ImapUidRequestBuilder.LookupFoldersAsync (Engine, list, cancellationToken).ConfigureAwait (false);

			// Status is requested one child at a time, in list order, skipping children the check
			// rejects.
			if (requestStatus) {
				for (int i = 0; i < children.Count; i++) {
					if (!ImapSubfolderExistsCheck.CanRequestStatus (children[i]))
						continue;

					await ImapFolderOpener.StatusAsync ((ImapFolder) children[i], items, false, cancellationToken).ConfigureAwait (false);
				}
			}

			return children;
		}
		#endregion

		#region IImapFolder implementation
		async Task FetchStreamAsync (int index, int count, ImapFetchStreamAsyncCallback callback, ITransferProgress progress, CancellationToken cancellationToken)
		{
			ImapFetchHelper.ValidateArguments (this, index, count, callback);

			// Validation runs first; an index equal to the folder's count leaves nothing to fetch,
			// so the method returns before creating any state.
			if (index == ImapFolderCounter.GetCount (this))
				return;

			var state = ImapFetchStreamFactory.Create (this, callback, progress);

			try {
				var command = ImapFetchRequestBuilder.Build (this, state, index, count, cancellationToken);

				await ImapCommandFactory.RunAsync (Engine, command).ConfigureAwait (false);

				ImapFetchCleanup.ProcessResponse (this, command);
			} finally {
				// Releasing in finally frees the state even when building, running or processing
				// the command throws.
				if (state != null)
					DisposableReleaser.Release (state);
			}
		}
		#endregion
	}
}

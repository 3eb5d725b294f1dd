using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace MailKit.Net.Imap
{
	/// <summary>
	/// An IMAP folder.
	/// </summary>
	public partial class ImapFolder : MailFolder, IImapFolder
	{
		/// <summary>
		/// Asynchronously get a substream of the specified section of the message with the specified UID.
		/// </summary>
		/// <remarks>
		/// Gets a substream of the specified section of the message. If the command could not be
		/// queued, an empty stream is returned.
		/// </remarks>
		/// <returns>The stream.</returns>
		/// <param name="uid">The UID of the message.</param>
		/// <param name="section">The desired section of the message.</param>
		/// <param name="offset">The starting offset of the first desired byte.</param>
		/// <param name="count">The number of bytes desired.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <param name="progress">The progress reporting mechanism.</param>
		public override async Task<Stream> GetStreamAsync (UniqueId uid, string section, int offset, int count, CancellationToken cancellationToken, ITransferProgress progress)
		{
			ImapEngine ic = null;
			FolderSyncState ctx = null;

			// If the command cannot be set up, an empty stream is returned and nothing is sent, so
			// no sync state needs releasing.
			if (!wrd.cidx (this, uid, section, offset, count, cancellationToken, progress, ref ic, ref ctx))
				return MemoryStreamFactory.avvg ();

			try {
				// The command must finish before the result is read, because the returned stream
				// is filled while the server's response is processed.
				await ImapCommandFactory.cftc (FolderEngineAccessor.cgys (this), ic).ConfigureAwait (false);

				return wrc.cidv (this, ic, ctx, uid, section);
			} finally {
				// Runs whether the command completes, fails or is cancelled, so the sync state
				// from setup is always released; ctx may still be null here.
				wnq.chwx (ctx);
			}
		}

		/// <summary>
		/// Asynchronously get the specified section of the message at the specified index.
		/// </summary>
		/// <remarks>
		/// Gets the specified section of the message at the specified index.
		/// </remarks>
		/// <returns>The stream.</returns>
		/// <param name="index">The index of the message.</param>
		/// <param name="section">The desired section of the message.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <param name="progress">The progress reporting mechanism.</param>
		public override async Task<Stream> GetStreamAsync (int index, string section, CancellationToken cancellationToken, ITransferProgress progress)
		{
			FolderSyncState ctx = null;
			// Unlike the offset/count overloads, this setup has no failure path, so no
			// empty-stream fallback exists here.
			ImapEngine ic = wre.cidz (this, index, section, cancellationToken, progress, ref ctx);

			try {
				await ImapCommandFactory.cftc (FolderEngineAccessor.cgys (this), ic).ConfigureAwait (false);

				return wrf.cieb (this, ic, ctx, index, section);
			} finally {
				// Released on every exit path, including exceptions from the command, so the
				// folder state does not stay held after a failed fetch.
				wnq.chwx (ctx);
			}
		}

		/// <summary>
		/// Asynchronously get a substream of the specified section of the message at the specified index.
		/// </summary>
		/// <remarks>
		/// Gets a substream of the specified section of the message. If the command could not be
		/// queued, an empty stream is returned.
		/// </remarks>
		/// <returns>The stream.</returns>
		/// <param name="index">The index of the message.</param>
		/// <param name="section">The desired section of the message.</param>
		/// <param name="offset">The starting offset of the first desired byte.</param>
		/// <param name="count">The number of bytes desired.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <param name="progress">The progress reporting mechanism.</param>
		public override async Task<Stream> GetStreamAsync (int index, string section, int offset, int count, CancellationToken cancellationToken, ITransferProgress progress)
		{
			ImapEngine ic = null;
			FolderSyncState ctx = null;

			// Same contract as the UID overload: a false result yields an empty stream rather than
			// an exception, and the try block is never entered.
			if (!wrg.cied (this, index, section, offset, count, cancellationToken, progress, ref ic, ref ctx))
				return MemoryStreamFactory.avvg ();

			try {
				await ImapCommandFactory.cftc (FolderEngineAccessor.cgys (this), ic).ConfigureAwait (false);

				// The offset and count are not passed again; they were applied when the command
				// was built.
				return wrf.cieb (this, ic, ctx, index, section);
			} finally {
				wnq.chwx (ctx);
			}
		}

		/// <summary>
		/// Asynchronously fetch the message streams for the specified UIDs.
		/// </summary>
		/// <remarks>
		/// Each fetched message stream is passed to the <paramref name="callback"/>.
		/// </remarks>
		/// <param name="uids">The UIDs of the messages.</param>
		/// <param name="callback">The method to invoke for each message stream.</param>
		/// <param name="progress">The progress reporting mechanism.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		internal async Task FetchAsync (IList<UniqueId> uids, ImapFetchStreamAsyncCallback callback, ITransferProgress progress, CancellationToken cancellationToken)
		{
			// Argument checks run before the empty-list check, so invalid arguments are reported
			// even when there is nothing to fetch.
			wri.cieh (this, uids, callback);

			// An empty UID list returns without sending anything and without invoking the
			// callback.
			if (svh.canc (uids) == 0)
				return;

			using (var ctx = ImapFetchStreamFactory.ciej (this, callback, progress)) {
				// UIDs may be split over several commands; each is awaited and cleaned up before
				// the next starts, so only one is in flight at a time.
				foreach (var ic in wrk.ciel (this, ctx, uids, callback, cancellationToken)) {
					await ImapCommandFactory.cftc (FolderEngineAccessor.cgys (this), ic).ConfigureAwait (false);

					ImapFetchCleanup.chwv (this, ic);
				}
			}
		}

		/// <summary>
		/// Asynchronously fetch the message streams for the specified indexes.
		/// </summary>
		/// <remarks>
		/// Each fetched message stream is passed to the <paramref name="callback"/>.
		/// </remarks>
		/// <param name="indexes">The indexes of the messages.</param>
		/// <param name="callback">The method to invoke for each message stream.</param>
		/// <param name="progress">The progress reporting mechanism.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		internal async Task FetchAsync (IList<int> indexes, ImapFetchStreamAsyncCallback callback, ITransferProgress progress, CancellationToken cancellationToken)
		{
			wrl.cien (this, indexes, callback);

			// An empty index list returns without contacting the server.
			if (swa.caoo (indexes) == 0)
				return;

			using (var ctx = ImapFetchStreamFactory.ciej (this, callback, progress)) {
				// Indexes are fetched with one command, unlike the UID overload.
				var ic = wrm.ciep (this, ctx, indexes, cancellationToken);

				await ImapCommandFactory.cftc (FolderEngineAccessor.cgys (this), ic).ConfigureAwait (false);

				ImapFetchCleanup.chwv (this, ic);
			}
		}
	}
}

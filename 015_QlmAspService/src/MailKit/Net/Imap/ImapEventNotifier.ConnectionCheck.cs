/*
 * Drives an IMAP engine through a connection check and sends per-folder requests.
 * CheckConnectionAsync marks the engine connected, reads until no data remains, then may reject
 * it. ProcessFoldersAsync opens, sends and completes one session per folder whose path resolves.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MailKit.Net.Imap
{
	internal partial class ImapEventNotifier : IDisposable
	{
		async Task CheckConnectionAsync ()
		{
			ImapConnectionGuard.Check (this);
			ImapStateUpdater.SetState (engine, ImapConnectionState.Connected);

			try {
				try {
					// Loops until ReadNextAsync reports false; the body is empty, so all work
					// happens inside the read.
					while (await ImapStreamAccessor.ReadNextAsync (engine).ConfigureAwait (false)) {
					}

					if (InstanceHolder5162.IsActive (engine) && !ImapCapabilityChecker.IsSupported (engine))
						throw ImapErrorFactory.Create (ResourceStrings.GetMessage (450834));
				} catch (ImapProtocolException ex) {
					ImapFailureLogger.Log (this, engine, ex);
					throw;
				} catch (Exception ex) {
					ExceptionLogger.Log (this, ex);
					throw;
				}
			} finally {
				// Runs on success and after either rethrown failure, so the engine field is null
				// after every call.
				engine = null;
			}
		}

		async Task ProcessFoldersAsync (IEnumerable<ImapFolder> folders, CancellationToken cancellationToken)
		{
			var list = FolderListBuilder.Build (folders);

			for (int index = 0; index < FolderListCounter.Count (list); index++) {
				var folder = FolderListAccessor.GetAt (list, index);
				string folderPath = null;

				// Folders whose path cannot be resolved are skipped, and no session is opened for
				// them.
				if (!FolderPathResolver.TryResolve (this, folder, ref folderPath))
					continue;

				var session = FolderSessionOpener.Open (this, folderPath, cancellationToken);

				await ImapRequestBuilder.SendAsync (this, session).ConfigureAwait (false);

				FolderCleanupHandler.Complete (this, session, list, folder, folderPath);
			}
		}
	}
}

/*
 * Defines the helper types the IMAP folder uses while fetching. SummaryList keeps message
 * summaries ordered by sequence index and shifts those indexes when a message is expunged. The
 * PartProcessor subclasses each handle fetched body-section streams in their own way.
 * PreviewHandler turns a message's text or HTML body into preview text. FolderSyncState caches
 * parts for later lookup by UID or index. FetchState passes each part to a caller-supplied
 * callback once its UID is known and buffers it until then.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using MimeKit;
using MimeKit.Text;
using MimeKit.Utils;
using MimeKit.Cryptography;

using MailKit.Search;
using MailKit.Security;

namespace MailKit.Net.Imap {
	/// <summary>
	/// An IMAP folder.
	/// </summary>
	/// <remarks>
	/// <see cref="ImapFolder"/> inherits from the abstract
	/// <see cref="MailFolder"/> class and also implements the
	/// <see cref="IImapFolder"/> interface which extends
	/// <see cref="IMailFolder"/>.
	/// </remarks>
	public partial class ImapFolder : MailFolder, IImapFolder
	{
		/// <summary>
		/// Builds two shared requests that add or remove the Deleted flag with Silent set, which
		/// asks the server not to echo back the resulting flags.
		/// </summary>
		static ImapFolder ()
		{
			amec = new StoreFlagsRequest (StoreAction.Add, MessageFlags.Deleted) { Silent = true };
			amed = new StoreFlagsRequest (StoreAction.Remove, MessageFlags.Deleted) { Silent = true };
		}

		/// <summary>
		/// All threading work is done by ThreadCoreAsync; this override only forwards its arguments
		/// together with a constant true.
		/// </summary>
		public override Task<IList<MessageThread>> ThreadAsync (IList<UniqueId> uids, ThreadingAlgorithm algorithm, SearchQuery query, CancellationToken cancellationToken = default)
		{
			return ThreadCoreAsync (uids, algorithm, query, true, cancellationToken);
		}

		internal class FolderReader {
			public uint? MinUid;
			public uint? MaxUid;
			public uint? Sibling;
			public uint? Root;
		}

		/// <summary>
		/// Both collections are created empty here, and their setters are private, so callers can
		/// change the contents but cannot swap in new collections.
		/// </summary>
		internal class FolderState {
			List<string> names;
			Dictionary<string, FolderReader> nodes;

			public FolderState () {
				names = new List<string> ();
				nodes = new Dictionary<string, FolderReader> ();
			}

			public List<string> Names {
				get { return names; }
				private set { names = value; }
			}

			public Dictionary<string, FolderReader> Nodes {
				get { return nodes; }
				private set { nodes = value; }
			}
		}

		/// <summary>
		/// MessageSummaries must stay sorted ascending by Index, because FindIndex relies on that
		/// order for its binary search and Insert is what keeps it.
		/// </summary>
		internal class SummaryList {
			public readonly List<IMessageSummary> MessageSummaries;

			public SummaryList (int capacity)
			{
				MessageSummaries = new List<IMessageSummary> (capacity);
			}

			/// <summary>
			/// Returns the position of an exact Index match; otherwise returns -1 when insert is
			/// false, or the sorted insertion point when it is true. For example, with indexes
			/// [2,5,9] and index 6, mid=1 (5) moves low to 2, mid=2 (9) moves high to 2, and the
			/// result is 2, just before 9. An empty list gives 0 or -1.
			/// </summary>
			int FindIndex (int index, bool insert)
			{
				int high = MessageSummaries.Count;
				int low = 0;

				if (high == 0)
					return insert ? 0 : -1;

				// Fast path for summaries that arrive in ascending order: they are appended
				// without searching.
				if (insert && index > MessageSummaries[high - 1].Index)
					return high;

				do {
					int mid = low + ((high - low) / 2);
					int x;

					x = index.CompareTo (MessageSummaries[mid].Index);

					if (x == 0)
						return mid;

					if (x > 0)
						low = mid + 1;
					else
						high = mid;
				} while (low < high);

				if (!insert)
					return -1;

				return low;
			}

			/// <summary>
			/// If a summary with the same Index already exists, FindIndex returns its position, so
			/// the new one is placed before it and both are kept.
			/// </summary>
			public void Insert (int index, MessageSummary message)
			{
				int position = FindIndex (index, true);

				if (position < MessageSummaries.Count)
					MessageSummaries.Insert (position, message);
				else
					MessageSummaries.Add (message);
			}

			public bool TryGet (int index, [NotNullWhen (true)] out MessageSummary? message)
			{
				int position = FindIndex (index, false);

				if (position == -1) {
					message = null;
					return false;
				}

				message = (MessageSummary) MessageSummaries[position];

				return true;
			}

			/// <summary>
			/// Removes the summary for the expunged sequence number and lowers every later Index by
			/// one, matching how IMAP renumbers messages. For example, [3,4,7] expunging 4 becomes
			/// [3,6]. Expunging 5 removes nothing, because position 2 points at 7, but 7 still
			/// becomes 6.
			/// </summary>
			public void OnExpunge (object? sender, MessageEventArgs e)
			{
				int position = FindIndex (e.Index, true);
				int i;

				if (position == -1)
					return;

				if (position < MessageSummaries.Count && MessageSummaries[position].Index == e.Index)
					MessageSummaries.RemoveAt (position);

				for (i = position; i < MessageSummaries.Count; i++) {
					var message = (MessageSummary) MessageSummaries[i];
					int index = message.Index;

					message.Index = index - 1;
				}
			}
		}

		/// <summary>
		/// Passes null to the base constructor, so ReportProgress does nothing for previews.
		/// </summary>
		class PreviewHandler : PartProcessor {
			static readonly PlainTextPreviewer PlainText = new PlainTextPreviewer ();
			static readonly HtmlTextPreviewer HtmlText = new HtmlTextPreviewer ();
			readonly SummaryList messages;
			readonly ImapFolder folder;

			public PreviewHandler (ImapFolder folder, SummaryList messages) : base (null)
			{
				this.messages = messages;
				this.folder = folder;
			}

			public override void ProcessPart (PartRequest item, CancellationToken cancellationToken)
			{
				// Parts whose index has no summary in the list are ignored.
				if (!messages.TryGet (item.Index, out var message))
					return;

				var text = message.TextBody;
				TextPreviewer previewer;

				// Prefers the plain-text body and falls back to the HTML body with the HTML
				// previewer; if neither body exists, no preview is set.
				if (text == null) {
					previewer = HtmlText;
					text = message.HtmlBody;
				} else {
					previewer = PlainText;
				}

				if (text == null)
					return;

				var charset = text.ContentType.Charset ?? ResourceStrings.GetMessage (506561);
				ContentEncoding encoding;

				// A missing or unparsable Content-Transfer-Encoding falls back to
				// ContentEncoding.Default instead of failing.
				if (string.IsNullOrEmpty (text.ContentTransferEncoding) || !MimeUtils.TryParse (text.ContentTransferEncoding, out encoding))
					encoding = ContentEncoding.Default;

				// The content is copied into memory so it can be rewound for a second decoding
				// attempt.
				using (var memory = new MemoryStream ()) {
					var content = new MimeContent (item.Stream, encoding);
					content.WriteTo (memory, cancellationToken);
					memory.Position = 0L;

					try {
						message.PreviewText = previewer.GetPreviewText (memory, charset);
					} catch (DecoderFallbackException) {
						memory.Position = 0L;
						message.PreviewText = previewer.GetPreviewText (memory, MimeUtils.UTF8NoBOM);
					}

					message.Fields |= MessageSummaryItems.PreviewText;

					folder.OnPreviewUpdated (message);
				}
			}

			/// <summary>
			/// Intentionally empty: previews are matched to summaries by Index only, so UIDs are
			/// not needed.
			/// </summary>
			public override void UpdateUid (int index, UniqueId uid, CancellationToken token)
			{
			}
		}

		/// <summary>
		/// Describes one fetched body section. UniqueId is the only mutable field, so a UID learned
		/// after the data arrives can be filled in later.
		/// </summary>
		internal class PartRequest {
			public readonly int Index;
			public UniqueId? UniqueId;
			public readonly Stream Stream;
			public readonly string Section;
			public readonly int Offset;
			public readonly int Length;

			public PartRequest (Stream stream, int index, UniqueId? uid, string section, int offset, int length)
			{
				Stream = stream;
				Index = index;
				UniqueId = uid;
				Section = section;
				Offset = offset;
				Length = length;
			}
		}

		/// <summary>
		/// Base class for consumers of fetched parts. Parts placed in Streams are owned by the
		/// processor and released in Dispose. The default async methods run their synchronous
		/// versions, and TryGetPart finds nothing unless overridden.
		/// </summary>
		abstract class PartProcessor : IDisposable
		{
			readonly ITransferProgress? progress;

			protected PartProcessor (ITransferProgress? progress)
			{
				this.progress = progress;
			}

			public readonly List<PartRequest> Streams = new List<PartRequest> ();

			public void ReportProgress (long current, long total)
			{
				if (progress == null)
					return;

				progress.Report (current, total);
			}

			public abstract void ProcessPart (PartRequest item, CancellationToken cancellationToken);

			public abstract void UpdateUid (int index, UniqueId uid, CancellationToken cancellationToken);

			public virtual Task ProcessChunkAsync (PartRequest item, CancellationToken cancellationToken)
			{
				ProcessPart (item, cancellationToken);
				return Task.CompletedTask;
			}

			public virtual bool TryGetPart (int index, string section, [NotNullWhen (true)] out PartRequest? item)
			{
				item = null;
				return false;
			}

			public virtual Task UpdateUidAsync (int index, UniqueId uid, CancellationToken cancellationToken)
			{
				UpdateUid (index, uid, cancellationToken);
				return Task.CompletedTask;
			}

			public void Dispose ()
			{
				// An IOException from one stream is swallowed so the remaining streams are still
				// disposed; the list itself is not cleared.
				for (int i = 0; i < Streams.Count; i++) {
					var chunk = Streams[i];

					try {
						chunk.Stream.Dispose ();
					} catch (IOException) {
					}
				}
			}
		}

		class FolderSyncState : PartProcessor
		{
			public FolderSyncState (ITransferProgress? progress) : base (progress)
			{
			}

			/// <summary>
			/// Every part is kept rather than consumed, so later lookups by UID or index can find
			/// it.
			/// </summary>
			public override void ProcessPart (PartRequest item, CancellationToken cancellationToken)
			{
				Streams.Add (item);
			}

			/// <summary>
			/// Returns the first part with a matching UID and a case-insensitive matching section,
			/// skipping parts with no UID yet. With remove set, the part leaves Streams, so Dispose
			/// no longer releases it and the caller owns the stream.
			/// </summary>
			public bool TryFindPartByUid (UniqueId uid, string section, [NotNullWhen (true)] out PartRequest? item, bool remove = false)
			{
				for (int i = 0; i < Streams.Count; i++) {
					var chunk = Streams[i];

					if (!chunk.UniqueId.HasValue || chunk.UniqueId.Value != uid)
						continue;

					if (string.Equals (chunk.Section, section, StringComparison.OrdinalIgnoreCase)) {
						if (remove)
							Streams.RemoveAt (i);

						item = chunk;
						return true;
					}
				}

				item = null;

				return false;
			}

			/// <summary>
			/// Try to find and return a cached stream with the specified index and section.
			/// </summary>
			/// <returns><c>true</c>, if the specified stream was found, <c>false</c> otherwise.</returns>
			/// <param name="index">The index of the stream in the current list.</param>
			/// <param name="section">The section of the message for the corresponding stream.</param>
			/// <param name="item">The matching stream.</param>
			/// <param name="remove">If set to <c>true</c>, the stream will be removed from the list.</param>
			public bool TryFindPartByIndex (int index, string section, [NotNullWhen (true)] out PartRequest? item, bool remove = false)
			{
				// Linear scan; the first part with an equal Index and a case-insensitive matching
				// section wins.
				for (int i = 0; i < Streams.Count; i++) {
					var stream = Streams[i];

					if (stream.Index != index)
						continue;

					if (string.Equals (stream.Section, section, StringComparison.OrdinalIgnoreCase)) {
						if (remove)
							Streams.RemoveAt (i);

						item = stream;
						return true;
					}
				}

				item = null;

				return false;
			}

			/// <summary>
			/// Assign the UID to the streams registered with the specified index.
			/// </summary>
			/// <param name="index">The expected index.</param>
			/// <param name="uid">The UID to assign to the stream.</param>
			/// <param name="cancellationToken">The cancellation token.</param>
			public override void UpdateUid (int index, UniqueId uid, CancellationToken cancellationToken)
			{
				// Every part with that index gets the UID, since one message can have several
				// fetched sections.
				for (int i = 0; i < Streams.Count; i++) {
					var chunk = Streams[i];

					if (chunk.Index == index)
						chunk.UniqueId = uid;
				}
			}
		}

		partial class FetchState : PartProcessor
		{
			readonly ImapFolder folder;
			/// <summary>
			/// Holds the caller's callback as an object. The sync path casts it to
			/// ImapFetchStreamCallback and the async path to ImapFetchStreamAsyncCallback, so the
			/// delegate type must match the path used or the cast throws.
			/// </summary>
			readonly object value;

			public FetchState (ImapFolder folder, object value, ITransferProgress? progress) : base (progress)
			{
				this.folder = folder;
				this.value = value;
			}

			void InvokeCallback (ImapFolder folder, int index, UniqueId uniqueId, Stream stream, CancellationToken cancellationToken)
			{
				((ImapFetchStreamCallback) value) (folder, index, uniqueId, stream);
			}

			Task InvokeCallbackAsync (ImapFolder folder, int index, UniqueId uniqueId, Stream stream, CancellationToken cancellationToken)
			{
				return ((ImapFetchStreamAsyncCallback) value) (folder, index, uniqueId, stream, cancellationToken);
			}

			/// <summary>
			/// With a known UID the stream is given to the callback and then disposed immediately,
			/// so the callback must finish reading it before it returns. Without a UID the part is
			/// kept in Streams, where Dispose will release it.
			/// </summary>
			public override void ProcessPart (PartRequest item, CancellationToken cancellationToken)
			{
				if (item.UniqueId != null) {
					InvokeCallback (folder, item.Index, item.UniqueId.Value, item.Stream, cancellationToken);
					item.Stream.Dispose ();
				} else {
					Streams.Add (item);
				}
			}

			/// <summary>
			/// The stream is disposed only after the awaited callback completes.
			/// </summary>
			public override async Task ProcessChunkAsync (PartRequest item, CancellationToken cancellationToken)
			{
				if (item.UniqueId != null) {
					await InvokeCallbackAsync (folder, item.Index, item.UniqueId.Value, item.Stream, cancellationToken).ConfigureAwait (false);
					item.Stream.Dispose ();
				} else {
					Streams.Add (item);
				}
			}
		}
	}
}

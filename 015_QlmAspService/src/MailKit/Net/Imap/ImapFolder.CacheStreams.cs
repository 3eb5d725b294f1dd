/*
 * Turns untagged IMAP server responses into per-section data streams and change events, and
 * supplies helpers that create those streams and parse them into headers, messages or MIME
 * entities. OpenFolderCommand builds and queues a command whose untagged handler,
 * DispatchResponseAsync, leads to ProcessFetchResponse, with a progress-reporting context shared
 * through the command's UserData. ProcessFetchResponse copies each section into a stream from
 * CreateStream, passes it through CommitStream once a UID is known, and adds it to that context.
 * GetPartStream then looks the section up by UID. Flag, label, annotation and mod-sequence changes
 * are raised as events only after the whole response is read.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Linq;
using System.Buffers;
using System.Threading;
using System.Collections;
using System.Globalization;
using System.Threading.Tasks;
using System.Collections.Generic;

using MimeKit;
using MimeKit.IO;

namespace MailKit.Net.Imap;

#pragma warning disable IDE0056 // Use index operator
#pragma warning disable IDE0057 // Use range operator

/// <summary>
/// An IMAP folder.
/// </summary>
/// <remarks>
/// <para>The <see cref="ImapFolder"/> class is used to access messages in a folder on an IMAP server.</para>
/// </remarks>
public partial class ImapFolder : MailFolder, IImapFolder
{
    /// <summary>
        /// Create an instance of a stream for the given unique UID, section, offset, and length.
        /// </summary>
        /// <remarks>
        /// Created a stream for the given unique UID, section, offset, and length.
        /// </remarks>
        /// <returns>The created stream.</returns>
        /// <param name="uid">The unique UID of the message.</param>
        /// <param name="section">The body section.</param>
        /// <param name="offset">The starting offset of the message or MIME part.</param>
        /// <param name="length">The length of the message or MIME part.</param>
    protected virtual Stream CreateStream (UniqueId? uid, string section, int offset, int length)
    {
        // Sections of 4096 bytes or less get a MemoryStream preallocated to the exact size, so
        // 3000 gives capacity 3000 and 0 gives an empty one, while 10000 gets a MemoryBlockStream
        // that grows as data arrives.
        return length <= 4 * 1024 ? new MemoryStream (length) : new MemoryBlockStream ();
    }

    /// <summary>
        /// Commits changes made to the stream.
        /// </summary>
        /// <remarks>
        /// Commits changes made to the stream.
        /// </remarks>
        /// <returns>The created stream.</returns>
        /// <param name="stream">The stream.</param>
        /// <param name="uid">The unique UID of the message.</param>
        /// <param name="section">The body section.</param>
        /// <param name="offset">The starting offset of the message or MIME part.</param>
        /// <param name="length">The length of the message or MIME part.</param>
    protected virtual Stream CommitStream (Stream stream, UniqueId uid, string section, int offset, int length)
    {
        // The base version hands back the stream unchanged; ProcessFetchResponse calls this only
        // when the response has already supplied a UID, and stores whatever stream is returned.
        return stream;
    }

    HeaderList ParseHeaders (Stream stream, CancellationToken cancellationToken)
    {
        try {
            return ImapUtils.ParseHeaders (Engine, stream, cancellationToken);
        } finally {
            // The stream is released whether parsing succeeds or throws, so callers must not use
            // it afterwards.
            ImapUtils.Release (stream);
        }
    }

    MimeMessage ParseMessage (Stream stream, CancellationToken cancellationToken)
    {
        // In-memory streams count as owned; only those get the owned flag passed to the parser,
        // and every other stream is released here after parsing.
        bool owned = stream is MemoryStream || stream is MemoryBlockStream;

        try {
            return ImapUtils.ParseMessage (Engine, stream, owned, cancellationToken);
        } finally {
            if (!owned)
                ImapUtils.Release (stream);
        }
    }

    MimeEntity ParseEntity (Stream stream, bool owned, CancellationToken cancellationToken)
    {
        try {
            // The flag passed on is the inverse of owned, and the stream is released here only
            // when owned is true.
            return ImapUtils.ParseEntity (Engine, stream, !owned, cancellationToken);
        } finally {
            if (owned)
                ImapUtils.Release (stream);
        }
    }

    void ProcessFetchResponse (ImapEventNotifier engine, ImapEngine ic, int index)
    {
        var token = engine.ReadToken (ic.CancellationToken);
        var ctx = (PartProcessor) ic.UserData;
        var builder = new StringBuilder ();
        IList<Annotation> annotations = null;
        var flags = MessageFlags.None;
        HashSet<string> keywords = null;
        IList<string> labels = null;
        long nread = 0;
        long size = 0;
        UniqueId? uid = null;
        ulong? modseq = null;
        PartRequest part;

        // Each response item list must open with a parenthesis, otherwise AssertToken throws.
        ImapEventNotifier.AssertToken (token, AccessRightsKind.OpenParen, ResourceStrings.GetMessage (508001), ResourceStrings.GetMessage (508060), token);

        while (true) {
            token = engine.ReadToken (ic.CancellationToken);

            // One end-of-line token between items is skipped so a line break inside the list does
            // not end parsing.
            if (token.Type == AccessRightsKind.Eoln)
                token = engine.ReadToken (ic.CancellationToken);

            if (token.Type == AccessRightsKind.CloseParen)
                break;

            ImapEventNotifier.AssertToken (token, AccessRightsKind.Atom, ResourceStrings.GetMessage (508001), ResourceStrings.GetMessage (508060), token);

            var atom = (string) token.Value;
            int offset = 0;

            if (atom.Equals (ResourceStrings.GetMessage (508050), StringComparison.OrdinalIgnoreCase)) {
                token = engine.ReadToken (ic.CancellationToken);

                ImapEventNotifier.AssertToken (token, AccessRightsKind.OpenBracket, ResourceStrings.GetMessage (508055), atom, token);

                // The builder is reused for every section item in the list, so it must be cleared
                // before each section specifier is rebuilt.
                builder.Clear ();

                while (true) {
                    token = engine.ReadToken (ic.CancellationToken);

                    if (token.Type == AccessRightsKind.CloseBracket)
                        break;

                    // A parenthesized list of field names is rebuilt as space-separated strings,
                    // e.g. fields A and B give "A B " and then "A B" plus a closing parenthesis
                    // after the trailing space is trimmed.
                    if (token.Type == AccessRightsKind.OpenParen) {
                        builder.Append (ResourceStrings.GetMessage (508080));

                        while (true) {
                            token = engine.ReadToken (ic.CancellationToken);

                            if (token.Type == AccessRightsKind.CloseParen)
                                break;

                            engine.Ungettoken (token);

                            var field = ImapUtils.ReadStringToken (engine, ResourceStrings.GetMessage (508083), ic.CancellationToken);
                            builder.Append (field);
                            builder.Append (' ');
                        }

                        if (builder[builder.Length - 1] == ' ')
                            builder.Length--;

                        builder.Append (')');
                    } else {
                        ImapEventNotifier.AssertToken (token, AccessRightsKind.Atom, ResourceStrings.GetMessage (508055), atom, token);
                        builder.Append ((string) token.Value);
                    }
                }

                ImapEventNotifier.AssertToken (token, AccessRightsKind.CloseBracket, ResourceStrings.GetMessage (508055), atom, token);

                token = engine.ReadToken (ic.CancellationToken);

                // An optional partial-fetch origin follows the bracket as an atom like "<1024>",
                // giving offset 1024; a value that fails to parse leaves offset 0, and any other
                // atom is kept as the section's data token.
                if (token.Type == AccessRightsKind.Atom) {
                    var value = (string) token.Value;

                    if (value.Length > 2 && value[0] == '<' && value[value.Length - 1] == '>') {
                        var number = value.Substring (1, value.Length - 2);

                        int.TryParse (number, NumberStyles.None, CultureInfo.InvariantCulture, out offset);

                        token = engine.ReadToken (ic.CancellationToken);
                    }
                }

                var section = builder.ToString ();
                Stream stream;
                int length;

                switch (token.Type) {
                case AccessRightsKind.Literal:
                    length = (int) token.Value;
                    // size and nread add up across all sections in this response, so progress
                    // reports cover the whole response rather than one part.
                    size += length;

                    stream = CreateStream (uid, section, offset, length);

                    var buf = ArrayPool<byte>.Shared.Rent (4096);

                    try {
                        while (true) {
                            // Data is copied in 4096-byte chunks from the pooled buffer until Read
                            // returns zero or less, reporting cumulative progress after each
                            // chunk.
                            var n = engine.Stream.Read (buf, 0, 4096, ic.CancellationToken);

                            if (n <= 0)
                                break;

                            stream.Write (buf, 0, n);
                            nread += n;

                            ctx.Report (nread, size);
                        }

                        // Rewinding lets later readers start from the first byte of the section.
                        stream.Position = 0;
                    } catch {
                        // On any failure the partly written stream is disposed before rethrowing;
                        // the finally block still returns the pooled buffer.
                        if (stream != null)
                            stream.Dispose ();
                        throw;
                    } finally {
                        ArrayPool<byte>.Shared.Return (buf, false);
                    }
                    break;
                case AccessRightsKind.Atom:
                case AccessRightsKind.QString:
                    // A string value is stored as its UTF-8 bytes, and nread and size grow by the
                    // same amount, so progress shows this part complete at once.
                    var data = Encoding.UTF8.GetBytes ((string) token.Value);
                    length = data.Length;
                    nread += length;
                    size += length;

                    stream = CreateStream (uid, section, offset, length);

                    try {
                        stream.Write (data, 0, length);

                        ctx.Report (nread, size);

                        stream.Position = 0;
                    } catch {
                        if (stream != null)
                            stream.Dispose ();
                        throw;
                    }
                    break;
                case AccessRightsKind.Nil:
                    stream = CreateStream (uid, section, offset, 0);
                    length = 0;
                    break;
                case AccessRightsKind.CloseParen:
                    // A missing value before the closing parenthesis is pushed back so the outer
                    // loop sees the end of the list, and the section is recorded as empty.
                    engine.Ungettoken (token);

                    stream = CreateStream (uid, section, offset, 0);
                    length = 0;
                    break;
                default:
                    throw ImapEventNotifier.UnexpectedToken (ResourceStrings.GetMessage (508055), atom, token);
                }

                // The UID is applied only if its item came earlier in the same response; a section
                // listed before the UID is stored without being committed.
                if (uid.HasValue)
                    stream = CommitStream (stream, uid.Value, section, offset, length);

                // When the same index and section arrive again, the earlier part's stream is
                // released before the new part replaces it.
                if (ctx.TryGetSection (index, section, out part))
                    ImapUtils.Release (part.Stream);

                part = new PartRequest (stream, index, uid, section, offset, length);

                ctx.Add (part, ic.CancellationToken);
            } else if (atom.Equals (ResourceStrings.GetMessage (508125), StringComparison.OrdinalIgnoreCase)) {
                token = engine.ReadToken (ic.CancellationToken);

                var id = ImapEventNotifier.ParseNumber (token, true, ResourceStrings.GetMessage (508055), atom, token);

                // The UID is paired with the folder's current UidValidity and recorded in the
                // context for this message index.
                uid = new UniqueId (UidValidity, id);

                ctx.SetUniqueId (index, uid.Value, ic.CancellationToken);
            } else if (atom.Equals (ResourceStrings.GetMessage (508113), StringComparison.OrdinalIgnoreCase)) {
                token = engine.ReadToken (ic.CancellationToken);

                ImapEventNotifier.AssertToken (token, AccessRightsKind.OpenParen, ResourceStrings.GetMessage (508055), atom, token);

                token = engine.ReadToken (ic.CancellationToken);

                ImapEventNotifier.AssertToken (token, AccessRightsKind.Atom, ResourceStrings.GetMessage (508055), atom, token);

                // The folder's highest mod-sequence only moves upward; if the number does not
                // parse, modseq stays null but the surrounding parentheses are still consumed.
                if (ImapEventNotifier.TryParseNumber64 (token, out ulong value)) {
                    if (value > HighestModSeq)
                        UpdateHighestModSeq (value);

                    modseq = value;
                }

                token = engine.ReadToken (ic.CancellationToken);

                ImapEventNotifier.AssertToken (token, AccessRightsKind.CloseParen, ResourceStrings.GetMessage (508055), atom, token);
            } else if (atom.Equals (ResourceStrings.GetMessage (508136), StringComparison.OrdinalIgnoreCase)) {
                // Keywords are collected case-insensitively, so keywords differing only in case
                // count once.
                keywords = new HashSet<string> (StringComparer.OrdinalIgnoreCase);
                flags = ImapUtils.ParseFlagsList (engine, atom, keywords, ic.CancellationToken);
            } else if (atom.Equals (ResourceStrings.GetMessage (508142), StringComparison.OrdinalIgnoreCase)) {
                labels = ImapUtils.ParseLabelsList (engine, ic.CancellationToken);
            } else if (atom.Equals (ResourceStrings.GetMessage (508154), StringComparison.OrdinalIgnoreCase)) {
                annotations = ImapUtils.ParseAnnotations (engine, ic.CancellationToken);
            } else {
                // Unrecognized items are skipped: a parenthesized value is consumed whole, any
                // other single token is discarded.
                token = engine.ReadToken (ic.CancellationToken);

                if (token.Type == AccessRightsKind.OpenParen)
                    ImapUtils.SkipParenthesizedList (engine, ic.CancellationToken);
            }
        }

        ImapEventNotifier.AssertToken (token, AccessRightsKind.CloseParen, ResourceStrings.GetMessage (508001), ResourceStrings.GetMessage (508060), token);

        // Events are raised only after the full list is parsed, so each carries the UID and
        // mod-sequence even when those items came after the flags, labels or annotations.
        if (keywords != null) {
            var args = new MessageFlagsChangedEventArgs (index, flags, keywords);
            args.UniqueId = uid;
            args.ModSeq = modseq;

            OnMessageFlagsChanged (args);
        }

        if (labels != null) {
            var args = new MessageLabelsChangedEventArgs (index, labels);
            args.UniqueId = uid;
            args.ModSeq = modseq;

            OnMessageLabelsChanged (args);
        }

        if (annotations != null) {
            var args = new AnnotationsChangedEventArgs (index, annotations);
            args.UniqueId = uid;
            args.ModSeq = modseq;

            OnAnnotationsChanged (args);
        }

        // A mod-sequence change is reported whenever one was parsed, in addition to any flag,
        // label or annotation event already raised.
        if (modseq.HasValue) {
            var args = new ModSeqChangedEventArgs (index, modseq.Value);
            args.UniqueId = uid;

            OnModSeqChanged (args);
        }
    }

    Task DispatchResponseAsync (ImapEventNotifier engine, ImapEngine ic, int index, bool doAsync)
    {
        // The synchronous path parses the response inline and returns an already completed task.
        if (doAsync)
            return HandleUntaggedResponseAsync (engine, ic, index);

        ProcessFetchResponse (engine, ic, index);

        return Task.CompletedTask;
    }

    static string BuildErrorMessage (string mailboxName, bool utf8, out string[] tokens)
    {
        string encoded;

        // In UTF-8 mode a single token is produced; otherwise a non-empty name yields two tokens,
        // the suffixed name and the bare name, both fed to the format string.
        if (utf8) {
            tokens = new string[1];

            if (mailboxName.Length > 0) {
                encoded = string.Format (ResourceStrings.GetMessage (508550), mailboxName);
                tokens[0] = mailboxName + ResourceStrings.GetMessage (508586);
            } else {
                encoded = ResourceStrings.GetMessage (508576);
                tokens[0] = ResourceStrings.GetMessage (508594);
            }
        } else if (mailboxName.Length > 0) {
            tokens = new string[] { mailboxName + ResourceStrings.GetMessage (508586), mailboxName };
            encoded = string.Format (ResourceStrings.GetMessage (508617), tokens[0], tokens[1]);
        } else {
            // An empty name without UTF-8 still yields a one-element array, so callers always
            // receive a non-null tokens array.
            tokens = new string[] { string.Empty };
            encoded = ResourceStrings.GetMessage (508631);
        }

        return encoded;
    }

    ImapEngine OpenFolderCommand (UniqueId uid, CancellationToken cancellationToken, ITransferProgress progress, out FolderSyncState ctx)
    {
        // An invalid UID is rejected before any folder state check or command is built.
        if (!uid.IsValid)
            throw new ArgumentException ("The uid is invalid.", nameof (uid));

        CheckState (true, false);

        // The UID's numeric value is passed as the command's argument.
        var ic = new ImapEngine (Engine, cancellationToken, this, ResourceStrings.GetMessage (508706), uid.Id);

        ic.RegisterUntaggedHandler (ResourceStrings.GetMessage (508690), DispatchResponseAsync);
        ctx = new FolderSyncState (progress);
        // The context is stored in UserData so ProcessFetchResponse can retrieve it and report
        // transfer progress.
        ic.UserData = ctx;

        // The command is only queued here; the caller must run it, as GetPartStream does, before
        // any section is available.
        Engine.QueueCommand (ic);

        return ic;
    }

    Stream GetPartStream (ImapEngine ic, FolderSyncState ctx, UniqueId uid)
    {
        ProcessFetchResponse (ic);

        // After the command completes, the expected section is looked up by UID, and its absence
        // is reported as a missing message.
        if (!ctx.TryGetSection (uid, ResourceStrings.GetMessage (511801), out PartRequest part, true))
            throw new MessageNotFoundException (ResourceStrings.GetMessage (521385));

        return part.Stream;
    }
}

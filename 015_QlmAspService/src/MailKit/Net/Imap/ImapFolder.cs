using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using MimeKit;
using MailKit.Search;

namespace MailKit.Net.Imap {
    /// <summary>
    /// An IMAP folder.
    /// </summary>
    public partial class ImapFolder : MailFolder, IImapFolder {
        /// <summary>
        /// Get a list of subfolders, populating the specified items.
        /// </summary>
        /// <remarks>
        /// <para>Asks the server for the list of all of the subfolders of the folder, populating
        /// the desired <see cref="IMailFolder"/> properties using the specified
        /// <paramref name="items"/>.</para>
        /// </remarks>
        /// <returns>The children folders.</returns>
        /// <param name="items">The desired status items.</param>
        /// <param name="subscribedOnly">If set to <c>true</c>, return only the subscribed subfolders.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="items"/> does not contain at least one flag.
        /// </exception>
        /// <exception cref="System.ObjectDisposedException">
        /// The <see cref="ImapClient"/> has been disposed.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// The <see cref="ImapClient"/> is not connected.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">
        /// The operation was canceled via the cancellation token.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        /// An I/O error occurred.
        /// </exception>
        /// <exception cref="ImapProtocolException">
        /// The server's response could not be parsed.
        /// </exception>
        /// <exception cref="ImapCommandException">
        /// The server replied with a NO or BAD response.
        /// </exception>
        public override System.Collections.Generic.IList<IMailFolder> GetSubfolders(StatusItems items, bool subscribedOnly = false, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (!PreProcessGetSubfolders(items, subscribedOnly, cancellationToken, out var list, out var folders, out var status))
            {
                // When preprocessing declines, nothing was queued, so an empty array is returned
                // without contacting the server.
                return Array.Empty<IMailFolder>();
            }

            engine.Run(list);
            var subfolders = OnGetSubfolders(list, folders, out var unparented);

            // Some returned folders may have no known parent yet. They must be resolved before
            // status is fetched, so that every folder in the result is fully linked.
            if (unparented)
            {
                engine.LookupParentFolders(folders, cancellationToken);
            }

            if (status)
            {
                for (var i = 0; i < subfolders.Count; i++)
                {
                    // Status is only requested for folders that exist. A nonexistent folder would
                    // make the server reply NO. Passing false for throwOnError keeps one folder's
                    // error from aborting the rest of the list.
                    if (subfolders[i].Exists)
                        ((ImapFolder)subfolders[i]).UpdateStatus(items, false, cancellationToken);
                }
            }

            return subfolders;
        }

        /// <summary>
        /// Asynchronously get a list of subfolders, populating the specified items.
        /// </summary>
        /// <remarks>
        /// <para>Asynchronously asks the server for the list of all of the subfolders of the folder,
        /// populating the desired <see cref="IMailFolder"/> properties using the specified
        /// <paramref name="items"/>.</para>
        /// </remarks>
        /// <returns>The children folders.</returns>
        /// <param name="items">The desired status items.</param>
        /// <param name="subscribedOnly">If set to <c>true</c>, return only the subscribed subfolders.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="items"/> does not contain at least one flag.
        /// </exception>
        /// <exception cref="System.ObjectDisposedException">
        /// The <see cref="ImapClient"/> has been disposed.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// The <see cref="ImapClient"/> is not connected.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">
        /// The operation was canceled via the cancellation token.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        /// An I/O error occurred.
        /// </exception>
        /// <exception cref="ImapProtocolException">
        /// The server's response could not be parsed.
        /// </exception>
        /// <exception cref="ImapCommandException">
        /// The server replied with a NO or BAD response.
        /// </exception>
        public override async Task<IList<IMailFolder>> GetSubfoldersAsync(StatusItems items, bool subscribedOnly = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (!PreProcessGetSubfolders(items, subscribedOnly, cancellationToken, out var list, out var folders, out var status))
            {
                return Array.Empty<IMailFolder>();
            }

            await engine.RunAsync(list).ConfigureAwait(false);
            var subfolders = OnGetSubfolders(list, folders, out var unparented);

            if (unparented)
            {
                await engine.LookupParentFoldersAsync(folders, cancellationToken).ConfigureAwait(false);
            }

            if (status)
            {
                for (int i = 0; i < subfolders.Count; i++)
                {
                    if (subfolders[i].Exists)
                        await ((ImapFolder)subfolders[i]).UpdateStatusAsync(items, false, cancellationToken).ConfigureAwait(false);
                }
            }

            return subfolders;
        }

        /// <summary>
        /// On true, every NotNullWhen out value is set and the list command is already queued but
        /// not run. On false, nothing is queued, and cached alone says whether the folder was
        /// found.
        /// </summary>
        bool TryResolvePath(string name, CancellationToken cancellationToken,
            [NotNullWhen(true)] out ImapEngine? list,
            [NotNullWhen(true)] out List<ImapFolder>? folders,
            [NotNullWhen(true)] out string? listCachedName,
            [NotNullWhen(true)] out string? listRequestName,
            out ImapFolder? cached
            )
        {
            if (name == null)
                throw new ArgumentNullException(ResourceStrings.GetMessage(487210));

            if (!IsValidFolderName(name, DirectorySeparator))
                throw new ArgumentException(ResourceStrings.GetMessage(487207), ResourceStrings.GetMessage(487210));

            CheckState(false, false);

            // A separator of '\0' means the hierarchy separator is unknown, so no child path can
            // be built. Returning false with cached left null makes the caller throw a not-found
            // exception.
            if (DirectorySeparator == '\0')
            {
                listRequestName = null;
                listCachedName = null;
                cached = null;
                folders = null;
                list = null;

                return false;
            }

            // The root folder has an empty full name, so the child path is the name alone.
            // Otherwise it is joined with the separator, e.g. "Inbox" + '/' + "Sub" gives
            // "Inbox/Sub".
            if (FullName.Length > 0)
            {
                listCachedName = FullName + DirectorySeparator + name;
            }
            else
            {
                listCachedName = name;
            }

            // The encoded name is what the server sees and what the cache and the response lookup
            // are keyed on. The unencoded name is kept only for the not-found message.
            listRequestName = engine.EncodeMailboxName(listCachedName);

            // A cache hit skips the round trip entirely. Returning false with cached set tells the
            // caller to return that folder instead of running a command.
            if (engine.ListCachedFolders(listRequestName, out cached))
            {
                folders = null;
                list = null;
                return false;
            }

            // The list pattern swaps '*' for '%' so that a literal '*' in the name cannot match
            // deeper levels; '%' stops at the hierarchy separator. For example "Inbox/A*" is sent
            // as "Inbox/A%".
            var pattern = listRequestName.Replace('*', '%');

            list = new ImapEngine(engine, cancellationToken, null, ResourceStrings.GetMessage(487255), new object[] { pattern });
            list.RegisterUntaggedHandler(ResourceStrings.GetMessage(487338), ListResponseParser.ParseFolderList);
            // The parser appends each folder from the untagged list replies to this list through
            // UserData. It must be set before the command is queued so that no reply is lost.
            list.UserData = folders = new List<ImapFolder>();
            engine.QueueCommand(list);

            return true;
        }

        ImapFolder? FindSubfolder(ImapEngine list, List<ImapFolder> folders, string listRequestName)
        {
            // Response codes are processed before checking the result, so state carried by the
            // codes is applied even when the command then throws on a NO or BAD reply.
            ProcessResponseCodes(list, null, true);
            list.ThrowIfNotOk(ResourceStrings.GetMessage(485404));

            ImapFolder? folder;

            // Only the folder whose encoded name matches the request is reparented to this folder.
            // Any other folders in the reply are left for the parent lookup.
            if ((folder = GetFolder(folders, listRequestName)) != null)
            {
                folder.ParentFolder = this;
            }

            return folder;
        }

        /// <summary>
        /// Get the named sub-folder.
        /// </summary>
        /// <remarks>
        /// <para>Gets the named subfolder.</para>
        /// <para>The returned <see cref="IMailFolder"/> may or may not hold any messages
        /// depending on whether or not the folder exists. When opening an
        /// existing folder, use <see cref="IMailFolder.Exists"/> to check
        /// whether or not the folder exists.</para>
        /// </remarks>
        /// <returns>A <see cref="IMailFolder"/>.</returns>
        /// <param name="name">The name of the folder.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="name"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="name"/> is not a valid folder name.
        /// </exception>
        /// <exception cref="System.ObjectDisposedException">
        /// The <see cref="ImapClient"/> has been disposed.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// The <see cref="ImapClient"/> is not connected.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">
        /// The operation was canceled via the cancellation token.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        /// An I/O error occurred.
        /// </exception>
        /// <exception cref="ImapProtocolException">
        /// The server's response could not be parsed.
        /// </exception>
        /// <exception cref="ImapCommandException">
        /// The server replied with a NO or BAD response.
        /// </exception>
        public override IMailFolder GetSubfolder(string name, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (!TryResolvePath(name, cancellationToken, out var list, out var folders, out var listCachedName, out var listRequestName, out var cached))
            {
                return cached ?? throw CreateNotFoundException(name);
            }

            engine.Run(list);
            var folder = FindSubfolder(list, folders, listRequestName);

            // If the server returned more than one folder, or none matching the request, the extra
            // entries may lack a parent. Their parents are looked up before returning so the cache
            // stays linked.
            if (folders.Count > 1 || folder == null)
                engine.LookupParentFolders(folders, cancellationToken);

            return folder ?? throw CreateNotFoundException(listCachedName);
        }

        /// <summary>
        /// Asynchronously get the named sub-folder.
        /// </summary>
        /// <remarks>
        /// <para>Asynchronously gets the named subfolder.</para>
        /// <para>The returned <see cref="IMailFolder"/> may or may not hold any messages
        /// depending on whether or not the folder exists. When opening an
        /// existing folder, use <see cref="IMailFolder.Exists"/> to check
        /// whether or not the folder exists.</para>
        /// </remarks>
        /// <returns>A <see cref="IMailFolder"/>.</returns>
        /// <param name="name">The name of the folder.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="name"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="name"/> is not a valid folder name.
        /// </exception>
        /// <exception cref="System.ObjectDisposedException">
        /// The <see cref="ImapClient"/> has been disposed.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// The <see cref="ImapClient"/> is not connected.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">
        /// The operation was canceled via the cancellation token.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        /// An I/O error occurred.
        /// </exception>
        /// <exception cref="ImapProtocolException">
        /// The server's response could not be parsed.
        /// </exception>
        /// <exception cref="ImapCommandException">
        /// The server replied with a NO or BAD response.
        /// </exception>
        public override async Task<IMailFolder> GetSubfolderAsync(string name, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (!TryResolvePath(name, cancellationToken, out var list, out var folders, out var listCachedName, out var listRequestName, out var cached))
            {
                return cached ?? throw CreateNotFoundException(name);
            }

            await engine.RunAsync(list).ConfigureAwait(false);
            var folder = FindSubfolder(list, folders, listRequestName);

            if (folders.Count > 1 || folder == null)
                await engine.LookupParentFoldersAsync(folders, cancellationToken).ConfigureAwait(false);

            return folder ?? throw CreateNotFoundException(listCachedName);
        }

        ImapEngine CreateListCommand(CancellationToken cancellationToken)
        {
            // Unlike the other commands here, this one requires the folder to be selected, as
            // checked by the first argument.
            CheckState(true, false);

            return engine.QueueCommand(cancellationToken, this, ResourceStrings.GetMessage(463896), Array.Empty<object>());
        }

        void ValidateCommand(ImapEngine command)
        {
            ProcessResponseCodes(command, null, true);
            command.ThrowIfNotOk(ResourceStrings.GetMessage(463921));
        }

        /// <summary>
        /// Force the server to sync its in-memory state with its disk state.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        public override void Check(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // The command is queued first, then run, then validated. Skipping validation would
            // hide a NO or BAD reply.
            var command = CreateListCommand(cancellationToken);

            engine.Run(command);

            ValidateCommand(command);
        }

        /// <summary>
        /// Asynchronously force the server to sync its in-memory state with its disk state.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        public override async Task CheckAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var command = CreateListCommand(cancellationToken);

            await engine.RunAsync(command).ConfigureAwait(false);

            ValidateCommand(command);
        }

        ImapEngine? CreateStatusCommand(StatusItems items, CancellationToken cancellationToken)
        {
            // The capability check comes before the state check and the empty-items shortcut, so a
            // server without STATUS always throws, even when items is zero.
            if ((engine.Capabilities & ImapCapabilities.Status) == 0)
                throw new NotSupportedException(ResourceStrings.GetMessage(464724));

            CheckState(false, false);

            // With no items requested there is nothing to ask for. A null result tells the callers
            // to return without running a command.
            if (items == 0)
                return null;

            var command = string.Format(ResourceStrings.GetMessage(464793), engine.FormatStatusItems(items));

            // The folder is passed as a format argument so the engine encodes its name in the
            // command.
            return engine.QueueCommand(cancellationToken, null, command, new object[] { this });
        }

        void ValidateExtendedCommand(ImapEngine command, bool throwOnError)
        {
            // This folder is passed so the status values in the reply are applied to it.
            // throwOnError controls only response-code handling; a NO or BAD completion still
            // throws below.
            ProcessResponseCodes(command, this, throwOnError);
            command.ThrowIfNotOk(ResourceStrings.GetMessage(464811));
        }

        internal void UpdateStatus(StatusItems items, bool throwOnError, CancellationToken cancellationToken)
        {
            var command = CreateStatusCommand(items, cancellationToken);

            if (command == null)
                return;

            engine.Run(command);

            ValidateExtendedCommand(command, throwOnError);
        }

        internal async Task UpdateStatusAsync(StatusItems items, bool throwOnError, CancellationToken cancellationToken)
        {
            var command = CreateStatusCommand(items, cancellationToken);

            if (command == null)
                return;

            await engine.RunAsync(command).ConfigureAwait(false);

            ValidateExtendedCommand(command, throwOnError);
        }

        /// <summary>
        /// Update the values of the specified items.
        /// </summary>
        /// <param name="items">The items to update.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public override void Status(StatusItems items, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // A public status request always surfaces response-code errors. The subfolder listing
            // calls UpdateStatus with false instead.
            UpdateStatus(items, true, cancellationToken);
        }

        /// <summary>
        /// Asynchronously update the values of the specified items.
        /// </summary>
        /// <param name="items">The items to update.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public override Task StatusAsync(StatusItems items, CancellationToken cancellationToken = default(CancellationToken))
        {
            return UpdateStatusAsync(items, true, cancellationToken);
        }

        static void ApplyAccessControlList(ImapEventNotifier engine, ImapEngine command)
        {
            var format = string.Format(ResourceStrings.GetMessage(463021), ResourceStrings.GetMessage(463071), ResourceStrings.GetMessage(463059));
            // UserData must be the AccessControlList set when the command was created; any other
            // value makes this cast throw.
            var acl = (AccessControlList)command.UserData;
            ImapResponse token;

            // The folder name at the start of the reply is read and discarded. The list is bound
            // to the command through UserData, not by name.
            engine.ReadFolderName(format, false, command.CancellationToken);

            // The loop reads at least one identifier and rights pair. It then keeps reading pairs
            // until the line ends, so an untagged reply holding only a folder name is not accepted
            // here.
            do
            {
                var name = engine.ReadStringToken(format, command.CancellationToken);
                var rights = engine.ReadStringToken(format, command.CancellationToken);

                acl.Add(new AccessControl(name, rights));

                token = engine.PeekToken(command.CancellationToken);
            } while (token.Type != AccessRightsKind.EndOfLine);
        }

        static async Task ApplyAccessControlListAsync(ImapEventNotifier engine, ImapEngine command)
        {
            var format = string.Format(ResourceStrings.GetMessage(463021), ResourceStrings.GetMessage(463071), ResourceStrings.GetMessage(463059));
            var acl = (AccessControlList)command.UserData;
            ImapResponse token;

            await engine.ReadFolderNameAsync(format, false, command.CancellationToken).ConfigureAwait(false);

            do
            {
                var name = await engine.ReadStringTokenAsync(format, command.CancellationToken).ConfigureAwait(false);
                var rights = await engine.ReadStringTokenAsync(format, command.CancellationToken).ConfigureAwait(false);

                acl.Add(new AccessControl(name, rights));

                token = await engine.PeekTokenAsync(command.CancellationToken).ConfigureAwait(false);
            } while (token.Type != AccessRightsKind.EndOfLine);
        }

        /// <summary>
        /// One handler serves both paths. index is not used, and the sync path completes
        /// synchronously and returns a finished task.
        /// </summary>
        static Task ProcessAccessControlResponse(ImapEventNotifier engine, ImapEngine command, int index, bool doAsync)
        {
            if (doAsync)
                return ApplyAccessControlListAsync(engine, command);

            ApplyAccessControlList(engine, command);

            return Task.CompletedTask;
        }

        ImapEngine CreateGetAclCommand(CancellationToken cancellationToken)
        {
            // A server without the ACL capability throws before any state check or command is
            // queued.
            if ((engine.Capabilities & ImapCapabilities.Acl) == 0)
                throw new NotSupportedException(ResourceStrings.GetMessage(463063));

            CheckState(false, false);

            var acl = new ImapEngine(engine, cancellationToken, null, ResourceStrings.GetMessage(463127), new object[] { this });
            acl.RegisterUntaggedHandler(ResourceStrings.GetMessage(463176), ProcessAccessControlResponse);
            // The list starts empty and is filled by the untagged handler while the command runs.
            // It is returned only once the command succeeds.
            acl.UserData = new AccessControlList();
            engine.QueueCommand(acl);

            return acl;
        }

        AccessControlList ParseAccessControlList(ImapEngine acl)
        {
            ProcessResponseCodes(acl, null, true);
            acl.ThrowIfNotOk(ResourceStrings.GetMessage(463230));

            return (AccessControlList)acl.UserData;
        }

        /// <summary>
        /// Get the access control list applied to the folder.
        /// </summary>
        /// <remarks>
        /// Gets the access control list applied to the folder.
        /// </remarks>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <exception cref="System.ObjectDisposedException">
        /// The <see cref="ImapClient"/> has been disposed.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// The <see cref="ImapClient"/> is not connected.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">
        /// The operation was canceled via the cancellation token.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        /// An I/O error occurred.
        /// </exception>
        /// <exception cref="ImapProtocolException">
        /// The server's response could not be parsed.
        /// </exception>
        /// <exception cref="ImapCommandException">
        /// The server replied with a NO or BAD response.
        /// </exception>
        public override AccessControlList GetAccessControlList(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var acl = CreateGetAclCommand(cancellationToken);

            engine.Run(acl);

            return ParseAccessControlList(acl);
        }
    }
}

/*
 * Runs IMAP search, status and annotation requests for this folder asynchronously. Each method has
 * a preparer build a command, runs it on the engine obtained for this folder, then passes the same
 * command to a parser or processor for the result. Where parsing can fail, the method falls back
 * to a second search call that passes false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MailKit.Search;
using MimeKit;

namespace MailKit.Net.Imap
{
    public partial class ImapFolder : MailFolder, IImapFolder, IMailFolder, IEnumerable<MimeMessage>, IEnumerable
    {
        private async Task<SearchResults> SearchAsync(string query, CancellationToken cancellationToken)
        {
            ImapEngine ic = TextSearchPreparer.Prepare(this, query, cancellationToken);

            await ImapCommandFactory.Run(FolderEngineAccessor.GetEngine(this), ic).ConfigureAwait(false);

            return TextSearchResultParser.Parse(this, ic);
        }

        private async Task<IList<UniqueId>> SearchAsync(SearchQuery query, IList<OrderBy> orderBy, CancellationToken cancellationToken, bool retry)
        {
            string? specific = null;
            IList<UniqueId>? uids = null;

            // The preparer fills in specific and the parser later reads it, so both must be given
            // this same variable.
            ImapEngine ic = UidSearchPreparer.Prepare(this, query, orderBy, cancellationToken, ref specific);

            await ImapCommandFactory.Run(FolderEngineAccessor.GetEngine(this), ic).ConfigureAwait(false);

            // TryParse also receives the retry flag. When it returns false, uids is ignored and
            // the search is issued again through the fallback below.
            if (UidSearchResultParser.TryParse(this, ic, specific, retry, ref uids))
                return uids;

            return await UidSearchImplementation.SearchAsync(this, query, orderBy, false, cancellationToken).ConfigureAwait(false);
        }

        private async Task<SearchResults> SearchAsync(SearchOptions options, SearchQuery query, IList<OrderBy> orderBy,
            PartialRange? partial, CancellationToken cancellationToken, bool retry)
        {
            string? specific = null;
            SearchResults? searchResults = null;

            ImapEngine ic = OptionsSearchPreparer.Prepare(this, options, query, orderBy, partial, cancellationToken, ref specific);

            await ImapCommandFactory.Run(FolderEngineAccessor.GetEngine(this), ic).ConfigureAwait(false);

            if (OptionsSearchResultParser.TryParse(this, ic, specific, retry, ref searchResults))
                return searchResults;

            return await OptionsSearchImplementation.SearchAsync(this, options, query, orderBy, partial, false, cancellationToken).ConfigureAwait(false);
        }

        private async Task StatusAsync(StatusItems items, CancellationToken cancellationToken, bool throwOnError)
        {
            ImapEngine ic = StatusPreparer.Prepare(this, items, cancellationToken);

            // A null command means the preparer found nothing to request, so no command is sent
            // and no status is processed.
            if (ic == null)
                return;

            await ImapCommandFactory.Run(FolderEngineAccessor.GetEngine(this), ic).ConfigureAwait(false);

            StatusResultProcessor.Process(this, ic, throwOnError);
        }

        private async Task AddAnnotationsAsync(IList<UniqueId> uids, IList<Annotation> annotations, CancellationToken cancellationToken)
        {
            // The preparer may yield several commands. Each one is run and its result processed
            // before the next is sent, so they complete in sequence order.
            foreach (ImapEngine ic in AnnotationStorePreparer.Prepare(this, uids, default(ulong?), annotations, cancellationToken))
            {
                await ImapCommandFactory.Run(FolderEngineAccessor.GetEngine(this), ic).ConfigureAwait(false);

                AnnotationStoreResultProcessor.Process(this, ic);
            }
        }
    }
}

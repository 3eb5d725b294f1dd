/*
 * Looks ahead in an IMAP response to decide whether a parenthesized list starts, and skips over
 * one whole value, going into nested lists. PeekListStartAsync pushes back the token it reads on
 * every path, so the next read sees that token again. SkipValueAsync consumes what it reads, and
 * it calls itself once for each element inside parentheses.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MailKit.Net.Imap {
	static partial class ImapResponseParser {
		/// <summary>
		/// Returns true when the coming tokens look like the start of a list.
		/// </summary>
		static async Task<bool> PeekListStartAsync (ImapEventNotifier engine, CancellationToken cancellationToken)
		{
			var token = await engine.ReadTokenAsync (cancellationToken).ConfigureAwait (false);

			switch (token.Type) {
			case AccessRightsKind.Atom:
				// A single atom counts as a list start unless another atom follows it. For
				// example, atom A then atom B gives false, and atom A then "(" gives true.
				var next = await engine.PeekTokenAsync (cancellationToken).ConfigureAwait (false);
				engine.Stream.UngetToken (token);
				return next.Type != AccessRightsKind.Atom;
			case AccessRightsKind.Flag:
			case AccessRightsKind.QString:
			case AccessRightsKind.Literal:
				var kind = engine.CurrentTokenKind;
				// A flag or quoted string can start a list only when the current token kind is one
				// of these three.
				bool listContext = kind == ImapTokenKind.Fetch || kind == ImapTokenKind.Metadata || kind == ImapTokenKind.Annotation;

				// A literal is excluded here, so it always returns false.
				if (listContext && token.Type != AccessRightsKind.Literal) {
					var following = await engine.PeekTokenAsync (cancellationToken).ConfigureAwait (false);

					if (following.Type == AccessRightsKind.OpenParen || following.Type == AccessRightsKind.CloseParen || following.Type == AccessRightsKind.Atom) {
						engine.Stream.UngetToken (token);
						return true;
					}
				}

				engine.Stream.UngetToken (token);
				return false;
			case AccessRightsKind.OpenParen:
				engine.Stream.UngetToken (token);
				return true;
			default:
				engine.Stream.UngetToken (token);
				return false;
			}
		}

		/// <summary>
		/// Consumes exactly one value. Any token type not handled below throws, and format goes
		/// into the error.
		/// </summary>
		static async Task SkipValueAsync (ImapEventNotifier engine, string format, CancellationToken cancellationToken)
		{
			var token = await engine.ReadTokenAsync (cancellationToken).ConfigureAwait (false);

			switch (token.Type) {
			case AccessRightsKind.Literal:
				// The literal token only announces its data, so the content must be read as well,
				// or it would later be parsed as tokens.
				await engine.ReadLiteralAsync (cancellationToken).ConfigureAwait (false);
				break;
			case AccessRightsKind.Atom:
			case AccessRightsKind.Flag:
			case AccessRightsKind.QString:
				break;
			case AccessRightsKind.OpenParen:
				// Each element is skipped by a recursive call, so a value such as (a (b c)) is
				// consumed in full.
				while (true) {
					var next = await engine.PeekTokenAsync (cancellationToken).ConfigureAwait (false);

					if (next.Type == AccessRightsKind.CloseParen)
						break;

					await SkipValueAsync (engine, format, cancellationToken).ConfigureAwait (false);
				}

				// Consumes the close paren that the peek left in place.
				await engine.ReadTokenAsync (cancellationToken).ConfigureAwait (false);
				break;
			default:
				throw ImapEventNotifier.UnexpectedToken (format, token);
			}
		}
	}
}

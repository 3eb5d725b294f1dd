/*
 * Assembles a thirteen-character SecureString by calling a table of append actions in sequence.
 * The returned instance is new on each call and is left writable, since MakeReadOnly is never
 * called on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

internal class TokenBuilderC
	{
		#region Variables and Properties

		internal static SecureString BuildSecret()
		{
			SecureString securePassword = new SecureString();
			// Each of keys 0 to 12 appends a single character; this table matches those in
			// TokenBuilderA and TokenBuilderB except for the final entry.
			var config = new Dictionary<int, Action>
				{
                    { 0, () => securePassword.AppendChar('P') },
                    { 1, () => securePassword.AppendChar('L') },
                    { 2, () => securePassword.AppendChar('A') },
                    { 3, () => securePassword.AppendChar('C') },
                    { 4, () => securePassword.AppendChar('E') },
                    { 5, () => securePassword.AppendChar('H') },
                    { 6, () => securePassword.AppendChar('O') },
                    { 7, () => securePassword.AppendChar('L') },
                    { 8, () => securePassword.AppendChar('D') },
                    { 9, () => securePassword.AppendChar('E') },
                    { 10, () => securePassword.AppendChar('R') },
                    { 11, () => securePassword.AppendChar('_') },
                    { 12, () => securePassword.AppendChar('C') }
				};
			int nextPos = 0;

			// Iterates config.Count times, here 13; ElementAt(nextPos) selects entries by position
			// in enumeration order, so each action is invoked once.
			while (nextPos < config.Count)
			{
				var opp = config.ElementAt(nextPos);
				opp.Value();
				nextPos++;
			}

			return securePassword;
		}
		#endregion
    }

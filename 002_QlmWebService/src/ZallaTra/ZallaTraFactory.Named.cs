// Written for part 009: the ODBC engine binds a command's parameters by position, to `?` markers. A command
// whose text names its parameters (`WHERE Email = @Email`, the customer site's reset-password lookups) has each name
// that one of its parameters holds replaced by `?` when it runs, with its parameters in the order the names stand
// (ExecuteScalar, ExecuteReader and ExecuteNonQuery: the server's revocation check reads by
// "@ActivationKey", SubscribeToMailList updates by "@QlmUsers").
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Text.RegularExpressions;

namespace ZallaTra
{
    public partial class ZallaTraFactory
    {
        private static OdbcCommand BindNamedParameters(OdbcCommand command)
        {
            if (command.CommandType != System.Data.CommandType.Text || command.Parameters.Count == 0)
                return command;

            var ordered = new List<OdbcParameter>();
            string text = Regex.Replace(command.CommandText, @"@\w+", m =>
            {
                int index = command.Parameters.IndexOf(m.Value);
                if (index < 0)
                    return m.Value;
                ordered.Add((OdbcParameter)((ICloneable)command.Parameters[index]).Clone());
                return "?";
            });
            if (ordered.Count > 0)
            {
                command.CommandText = text;
                command.Parameters.Clear();
                foreach (OdbcParameter parameter in ordered)
                    command.Parameters.Add(parameter);
            }
            return command;
        }
    }
}

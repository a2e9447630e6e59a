// Stand-in for the community host library (EPiServer.Common): the community store's access to the commerce database, its authors and its filter expressions.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using EPiServer.Common.Security;
using EPiServer.Common.Settings;
using Mediachase.Commerce.Core;
using Mediachase.Data.Provider;

namespace EPiServer.Common
{
    /// <summary>An author known only from stored rows (the user no longer resolves).</summary>
    internal sealed class StoredAuthor : IAuthor
    {
        public StoredAuthor(string name, string email, int entityId)
        {
            Name = name;
            Email = email;
            EntityID = entityId;
        }

        public string Name { get; private set; }
        public string Email { get; private set; }
        public int EntityID { get; private set; }
    }

    /// <summary>
    /// The community tables live in the commerce database (connection string of CoreConfiguration). Queries are
    /// evaluated over System.Data tables whose columns are named by the query property paths ("Author.Email").
    /// </summary>
    internal static class CommunityData
    {
        private static readonly HashSet<string> _keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "AND", "OR", "NOT", "LIKE", "IN", "IS", "NULL", "TRUE", "FALSE", "BETWEEN"
        };

        public static DataParameter Parameter(string name, object value)
        {
            return new DataParameter(name, value, DataParameterType.NVarChar);
        }

        public static DataTable Table(string sql, params DataParameter[] parameters)
        {
            var table = DataService.LoadTable(Command(sql, parameters));
            table.CaseSensitive = false;
            return table;
        }

        public static void Execute(string sql, params DataParameter[] parameters)
        {
            DataService.ExecuteNonExec(Command(sql, parameters));
        }

        /// <summary>Runs an INSERT and returns the new row id (call inside a TransactionScope so both use one connection).</summary>
        public static int Insert(string sql, params DataParameter[] parameters)
        {
            Execute(sql, parameters);
            var id = Table("SELECT last_insert_rowid()");
            return Convert.ToInt32(id.Rows[0][0], CultureInfo.InvariantCulture);
        }

        private static DataCommand Command(string sql, DataParameter[] parameters)
        {
            var command = new DataCommand
            {
                ConnectionString = CoreConfiguration.Instance.Connection.AppDatabase,
                CommandType = CommandType.Text,
                CommandText = sql,
                Parameters = new DataParameters()
            };
            command.Parameters.AddRange(parameters);
            return command;
        }

        /// <summary>The author of stored rows: the community user of that name, or the stored values when there is none.</summary>
        public static IAuthor Author(string name, string email, object authorId)
        {
            var user = string.IsNullOrEmpty(name) ? null : DefaultSecurity.GetUserByUserName(name);
            if (user != null)
            {
                return new UserAuthor(user);
            }
            return new StoredAuthor(name, email, authorId is int ? (int)authorId : 0);
        }

        /// <summary>The user name behind an author (its e-mail when no name is known).</summary>
        public static string NameOf(IAuthor author)
        {
            if (author == null)
            {
                return null;
            }
            var userAuthor = author as UserAuthor;
            if (userAuthor != null)
            {
                return userAuthor.User.UserName;
            }
            var stored = author as StoredAuthor;
            return stored != null ? stored.Name : author.Email;
        }

        public static string Quote(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>Joins the non-empty parts, each in parentheses, with the operator.</summary>
        public static string Combine(IEnumerable<string> parts, string op)
        {
            var list = parts.Where(p => !string.IsNullOrEmpty(p)).ToList();
            if (list.Count <= 1)
            {
                return list.FirstOrDefault() ?? string.Empty;
            }
            return string.Join(" " + op + " ", list.Select(p => "(" + p + ")"));
        }

        /// <summary>
        /// Turns a criterion expression (SQL-like: property paths, literals, =, IN, LIKE, AND, OR) into a DataTable.Select
        /// filter over the table: property paths become bracketed column names; a LIKE pattern keeps its leading and
        /// trailing % as wildcards, and any other wildcard character in it matches itself.
        /// </summary>
        public static string Filter(string expression, DataTable table)
        {
            if (string.IsNullOrEmpty(expression))
            {
                return string.Empty;
            }
            var builder = new StringBuilder(expression.Length + 16);
            string lastWord = null;
            int i = 0;
            while (i < expression.Length)
            {
                char c = expression[i];
                if (c == '\'')
                {
                    int end = i + 1;
                    var literal = new StringBuilder();
                    while (true)
                    {
                        if (end >= expression.Length)
                        {
                            throw new ArgumentException("Unterminated string literal in query expression: " + expression);
                        }
                        if (expression[end] == '\'')
                        {
                            if (end + 1 < expression.Length && expression[end + 1] == '\'')
                            {
                                literal.Append('\'');
                                end += 2;
                                continue;
                            }
                            break;
                        }
                        literal.Append(expression[end]);
                        end++;
                    }
                    var text = literal.ToString();
                    builder.Append(Quote(string.Equals(lastWord, "LIKE", StringComparison.OrdinalIgnoreCase) ? LikePattern(text) : text));
                    lastWord = null;
                    i = end + 1;
                }
                else if (c == '[' || c == '#')
                {
                    int end = expression.IndexOf(c == '[' ? ']' : '#', i + 1);
                    if (end < 0)
                    {
                        throw new ArgumentException("Unterminated name or date in query expression: " + expression);
                    }
                    builder.Append(expression, i, end - i + 1);
                    lastWord = null;
                    i = end + 1;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int end = i;
                    while (end < expression.Length && (char.IsLetterOrDigit(expression[end]) || expression[end] == '_' || expression[end] == '.'))
                    {
                        end++;
                    }
                    var word = expression.Substring(i, end - i);
                    var column = table.Columns.Cast<DataColumn>().FirstOrDefault(col => string.Equals(col.ColumnName, word, StringComparison.OrdinalIgnoreCase));
                    if (column != null)
                    {
                        builder.Append('[').Append(column.ColumnName).Append(']');
                    }
                    else if (_keywords.Contains(word))
                    {
                        builder.Append(word);
                    }
                    else
                    {
                        throw new NotSupportedException("The community store cannot query the property '" + word + "'.");
                    }
                    lastWord = word;
                    i = end;
                }
                else
                {
                    builder.Append(c);
                    if (!char.IsWhiteSpace(c))
                    {
                        lastWord = null;
                    }
                    i++;
                }
            }
            return builder.ToString();
        }

        private static string LikePattern(string pattern)
        {
            int start = 0, end = pattern.Length;
            while (start < end && pattern[start] == '%')
            {
                start++;
            }
            while (end > start && pattern[end - 1] == '%')
            {
                end--;
            }
            if (start == end)
            {
                return pattern.Length == 0 ? string.Empty : "%";
            }
            var builder = new StringBuilder();
            if (start > 0)
            {
                builder.Append('%');
            }
            for (int i = start; i < end; i++)
            {
                char c = pattern[i];
                if (c == '%' || c == '*' || c == '[' || c == ']')
                {
                    builder.Append('[').Append(c).Append(']');
                }
                else
                {
                    builder.Append(c);
                }
            }
            if (end < pattern.Length)
            {
                builder.Append('%');
            }
            return builder.ToString();
        }
    }
}

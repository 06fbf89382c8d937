// A stand-in for SQL Server used by the suite's programs and tests (SQL Server can't be had here).
// This file rewrites one T-SQL statement (or expression) into SQLite's dialect. It walks the
// statement's tokens; nodes that need more than a token change (TOP, '+', function calls, CAST,
// table references, DELETE/UPDATE with FROM or TOP) are found with ScriptDom and rendered here.
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStub;

sealed class Render : TSqlFragmentVisitor
{
    const string Now = "strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')";
    const string UtcNow = "strftime('%Y-%m-%d %H:%M:%f', 'now')";
    const string NewId = "(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-4' || substr(hex(randomblob(2)), 2) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))";
    readonly Session s;
    readonly IList<TSqlParserToken> t;
    readonly Dictionary<int, List<TSqlFragment>> hooks = new();

    public Render(Session session, TSqlFragment root)
    {
        s = session;
        t = root.ScriptTokenStream;
        root.Accept(this);
    }

    public override void Visit(TSqlFragment n)
    {
        if (n is BooleanComparisonExpression bc) MarkDates(bc);
        bool hook = n switch
        {
            QuerySpecification q => q.TopRowFilter != null,
            BinaryExpression b => b.BinaryExpressionType == BinaryExpressionType.Add,
            FunctionCall or LeftFunctionCall or RightFunctionCall or CastCall or ConvertCall or IIfCall or ParameterlessCall
                or NamedTableReference or DeleteSpecification or UpdateSpecification => true,
            _ => false,
        };
        if (!hook) return;
        if (!hooks.TryGetValue(n.FirstTokenIndex, out var list)) hooks[n.FirstTokenIndex] = list = new();
        list.Add(n);
    }

    // A date written as text (M/d/yyyy, yyyy/M/d; '-' or '.' between; yyyyMMdd) compared with a
    // value, as SQL Server (DATEFORMAT mdy) reads it: it becomes the stored form, so text
    // comparison holds.
    readonly Dictionary<int, string> dates = new();

    void MarkDates(BooleanComparisonExpression bc)
    {
        foreach (var side in new[] { bc.FirstExpression, bc.SecondExpression })
        {
            if (side is not StringLiteral sl) continue;
            var v = sl.Value.Trim();
            if (System.Text.RegularExpressions.Regex.IsMatch(v, @"^\d{8}$")) v = v.Insert(6, "-").Insert(4, "-");
            var m = System.Text.RegularExpressions.Regex.Match(v, @"^(?:(\d{1,2})[/.-](\d{1,2})[/.-](\d{4})|(\d{4})[/.-](\d{1,2})[/.-](\d{1,2}))$");
            if (!m.Success) continue;
            int y = int.Parse(m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value);
            int mo = int.Parse(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[5].Value);
            int d = int.Parse(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[6].Value);
            if (mo is >= 1 and <= 12 && d >= 1 && d <= DateTime.DaysInMonth(y, mo)) dates[sl.FirstTokenIndex] = Conv.Fmt(new DateTime(y, mo, d));
        }
    }

    public static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
    static string Lit(string v) => v == null ? "NULL" : "'" + v.Replace("'", "''") + "'";

    public static string Table(SchemaObjectName so)
    {
        var n = so.BaseIdentifier.Value;
        var schema = so.SchemaIdentifier?.Value.ToLowerInvariant();
        if (n.StartsWith('#')) return "temp." + Q(n);
        if (schema is "sys" or "information_schema") return Q(schema + "_" + n.ToLowerInvariant());
        return Q(n);
    }

    public string Of(TSqlFragment f) => f == null ? "" : Range(f.FirstTokenIndex, f.LastTokenIndex);

    int? Next(int i)
    {
        for (int j = i + 1; j < t.Count; j++)
            if (t[j].TokenType is not (TSqlTokenType.WhiteSpace or TSqlTokenType.SingleLineComment or TSqlTokenType.MultilineComment)) return j;
        return null;
    }

    public string Range(int a, int b)
    {
        var sb = new StringBuilder();
        for (int i = a; i <= b; i++)
        {
            if (hooks.TryGetValue(i, out var list))
            {
                var n = list.Where(x => x.LastTokenIndex <= b).OrderByDescending(x => x.LastTokenIndex).FirstOrDefault();
                if (n != null) { sb.Append(Special(n)); i = n.LastTokenIndex; continue; }
            }
            var tok = t[i];
            switch (tok.TokenType)
            {
                case TSqlTokenType.Semicolon: break;
                case TSqlTokenType.QuotedIdentifier: sb.Append(tok.Text[0] == '[' ? Q(tok.Text[1..^1].Replace("]]", "]")) : tok.Text); break;
                case TSqlTokenType.AsciiStringLiteral when dates.TryGetValue(i, out var date): sb.Append(Lit(date)); break;
                case TSqlTokenType.UnicodeStringLiteral: sb.Append(tok.Text[1..]); break;
                // '{...}' is a GUID as SQL Server also reads it; stored GUIDs have no braces.
                case TSqlTokenType.AsciiStringLiteral when System.Guid.TryParseExact(tok.Text[1..^1], "B", out var g):
                    sb.Append(Lit(g.ToString().ToUpperInvariant()));
                    break;
                case TSqlTokenType.HexLiteral:
                    var hex = tok.Text[2..];
                    sb.Append("X'").Append(hex.Length % 2 == 1 ? "0" + hex : hex).Append('\'');
                    break;
                case TSqlTokenType.Variable: sb.Append(tok.Text.StartsWith("@@") ? Global(tok.Text) : tok.Text.ToLowerInvariant()); break;
                case TSqlTokenType.Identifier when tok.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) && Next(i) is int j && t[j].TokenType == TSqlTokenType.Dot:
                    i = j;
                    break;
                case TSqlTokenType.Insert:
                    sb.Append(tok.Text);
                    if (Next(i) is int k && t[k].TokenType != TSqlTokenType.Into) sb.Append(" INTO");
                    break;
                default: sb.Append(tok.Text); break;
            }
        }
        return sb.ToString();
    }

    string Global(string name) => name.ToLowerInvariant() switch
    {
        "@@rowcount" => s.RowCount.ToString(),
        "@@identity" => "last_insert_rowid()",
        "@@version" => Lit(Session.Version),
        "@@trancount" => s.TranCount.ToString(),
        "@@error" => "0",
        "@@spid" => s.Spid.ToString(),
        "@@servername" => Lit(Session.ServerName),
        "@@language" => "'us_english'",
        "@@fetch_status" => "-1",
        _ => "NULL",
    };

    string Special(TSqlFragment n)
    {
        switch (n)
        {
            case QuerySpecification q:
                var top = q.TopRowFilter;
                return Range(q.FirstTokenIndex, top.FirstTokenIndex - 1) + Range(top.LastTokenIndex + 1, q.LastTokenIndex)
                    + (top.Percent ? "" : " LIMIT " + Of(top.Expression));
            case BinaryExpression b: return $"tsql_add({Of(b.FirstExpression)}, {Of(b.SecondExpression)})";
            case FunctionCall f: return Function(f);
            case LeftFunctionCall l: return $"substr({Of(l.Parameters[0])}, 1, {Of(l.Parameters[1])})";
            case RightFunctionCall r: return $"tsql_right({Of(r.Parameters[0])}, {Of(r.Parameters[1])})";
            case CastCall c: return $"tsql_cast({Of(c.Parameter)}, '{Session.TypeText(c.DataType)}')";
            case ConvertCall c: return $"tsql_cast({Of(c.Parameter)}, '{Session.TypeText(c.DataType)}'{(c.Style != null ? ", " + Of(c.Style) : "")})";
            case IIfCall i: return $"(CASE WHEN {Of(i.Predicate)} THEN {Of(i.ThenExpression)} ELSE {Of(i.ElseExpression)} END)";
            case ParameterlessCall p: return p.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? Now : "'dbo'";
            case NamedTableReference tr: return Table(tr.SchemaObject) + (tr.Alias != null ? " AS " + Q(tr.Alias.Value) : "");
            case DeleteSpecification d: return Delete(d);
            case UpdateSpecification u: return Update(u);
        }
        return Of(n);
    }

    string Function(FunctionCall f)
    {
        var a = f.Parameters.Select(Of).ToList();
        string Part() => "'" + t[f.Parameters[0].FirstTokenIndex].Text.Trim('[', ']', '\'') + "'";
        switch (f.FunctionName.Value.ToLowerInvariant())
        {
            case "getdate" or "sysdatetime": return Now;
            case "getutcdate" or "sysutcdatetime": return UtcNow;
            case "newid" or "newsequentialid": return NewId;
            case "isnull": return $"ifnull({a[0]}, {a[1]})";
            case "len": return $"length(rtrim({a[0]}))";
            case "datalength": return $"tsql_datalength({a[0]})";
            case "dateadd": return $"tsql_dateadd({Part()}, {a[1]}, {a[2]})";
            case "datediff": return $"tsql_datediff({Part()}, {a[1]}, {a[2]})";
            case "datepart": return $"tsql_datepart({Part()}, {a[1]})";
            case "year" or "month" or "day": return $"tsql_datepart('{f.FunctionName.Value}', {a[0]})";
            case "scope_identity": return "last_insert_rowid()";
            case "ident_current": return $"(SELECT seq FROM sqlite_sequence WHERE name = tsql_objname({a[0]}) COLLATE NOCASE)";
            case "object_id": return $"(SELECT id FROM sysobjects WHERE name = tsql_objname({a[0]}) LIMIT 1)";
            case "objectproperty": return "1";
            case "charindex": return $"tsql_charindex({string.Join(", ", a)})";
            case "replicate": return $"tsql_replicate({a[0]}, {a[1]})";
            case "space": return $"tsql_replicate(' ', {a[0]})";
            case "db_name": return Lit(s.Database);
            case "user_name" or "suser_sname" or "suser_name": return "'dbo'";
            case "host_name" or "app_name": return "''";
            case "error_message": return Lit(s.LastError?.Message);
            case "error_number": return (s.LastError?.Number ?? 0).ToString();
            case "count_big": return $"count({(f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "")}{string.Join(", ", a)})";
            case "ceiling": return $"ceil({a[0]})";
            case "textptr": return "CAST(printf('%016d', rowid) AS BLOB)";   // the row's id, as the 16 bytes UPDATETEXT takes
        }
        return f.FunctionName.Value + "(" + (f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "") + string.Join(", ", a) + ")"
            + (f.OverClause != null ? " " + Of(f.OverClause) : "");
    }

    static IEnumerable<NamedTableReference> Tables(IEnumerable<TableReference> refs)
    {
        foreach (var r in refs)
            switch (r)
            {
                case NamedTableReference n: yield return n; break;
                case JoinTableReference j: foreach (var x in Tables(new[] { j.FirstTableReference, j.SecondTableReference })) yield return x; break;
                case JoinParenthesisTableReference p: foreach (var x in Tables(new[] { p.Join })) yield return x; break;
            }
    }

    /// <summary>The table a DELETE/UPDATE target names and how to qualify its rowid: an alias of the FROM clause,
    /// else an instance of the same table there (aliased or not, as SQL Server binds it), else none (null).</summary>
    static (string table, string qualifier) Resolve(NamedTableReference target, FromClause from)
    {
        var name = target.SchemaObject.BaseIdentifier.Value;
        var refs = from == null ? new List<NamedTableReference>() : Tables(from.TableReferences).ToList();
        var hit = refs.FirstOrDefault(r => r.Alias != null && r.Alias.Value.Equals(name, StringComparison.OrdinalIgnoreCase))
                  ?? refs.FirstOrDefault(r => r.SchemaObject.BaseIdentifier.Value.Equals(name, StringComparison.OrdinalIgnoreCase));
        return hit == null ? (Table(target.SchemaObject), null) : (Table(hit.SchemaObject), hit.Alias != null ? Q(hit.Alias.Value) : Table(hit.SchemaObject));
    }

    string WithoutFrom(FromClause f) => System.Text.RegularExpressions.Regex.Replace(Of(f), @"^\s*FROM\s+", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

    string Delete(DeleteSpecification d)
    {
        var target = d.Target as NamedTableReference ?? throw new SqlErr(50000, "DELETE target not supported by the stand-in.");
        var where = d.WhereClause != null ? " " + Of(d.WhereClause) : "";
        if (d.TopRowFilter == null && d.FromClause == null) return "DELETE FROM " + Table(target.SchemaObject) + where;
        var (table, qual) = Resolve(target, d.FromClause);
        var from = d.FromClause == null ? "FROM " + table : qual != null ? Of(d.FromClause) : $"FROM {table} AS __d, {WithoutFrom(d.FromClause)}";
        qual ??= d.FromClause == null ? table : "__d";
        var limit = d.TopRowFilter != null ? " LIMIT " + Of(d.TopRowFilter.Expression) : "";
        return $"DELETE FROM {table} WHERE rowid IN (SELECT {qual}.rowid {from}{where}{limit})";
    }

    string Update(UpdateSpecification u)
    {
        var target = u.Target as NamedTableReference ?? throw new SqlErr(50000, "UPDATE target not supported by the stand-in.");
        var sets = string.Join(", ", u.SetClauses.Select(sc =>
        {
            if (sc is not AssignmentSetClause a || a.Column == null) throw new SqlErr(50000, "This SET clause is not supported by the stand-in.");
            var col = Q(a.Column.MultiPartIdentifier.Identifiers.Last().Value);
            var v = Of(a.NewValue);
            return a.AssignmentKind switch
            {
                AssignmentKind.Equals => $"{col} = {v}",
                AssignmentKind.AddEquals => $"{col} = tsql_add({col}, {v})",
                AssignmentKind.SubtractEquals => $"{col} = {col} - ({v})",
                AssignmentKind.MultiplyEquals => $"{col} = {col} * ({v})",
                _ => throw new SqlErr(50000, "This SET clause is not supported by the stand-in."),
            };
        }));
        var where = u.WhereClause != null ? " " + Of(u.WhereClause) : "";
        if (u.FromClause == null && u.TopRowFilter == null) return $"UPDATE {Of(target)} SET {sets}{where}";
        var (table, qual) = Resolve(target, u.FromClause);
        if (u.FromClause == null) return $"UPDATE {table} SET {sets} WHERE rowid IN (SELECT rowid FROM {table}{where} LIMIT {Of(u.TopRowFilter.Expression)})";
        if (qual == null) return $"UPDATE {table} SET {sets} {Of(u.FromClause)}{where}";
        return $"UPDATE {table} AS __t SET {sets} {Of(u.FromClause)} WHERE __t.rowid = {qual}.rowid"
            + (u.WhereClause != null ? $" AND ({Of(u.WhereClause.SearchCondition)})" : "");
    }
}

// A stand-in for SQL Server used by the suite's programs and tests (SQL Server can't be had here).
// This file is the statement interpreter of a session: batches, control flow, variables,
// procedures, DDL, transactions, and running the rewritten statements on SQLite.
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using SQLitePCL;

namespace SqlServerStub;

sealed partial class Session
{
    public const string MetaTables =
        "CREATE TABLE IF NOT EXISTS __meta(key TEXT PRIMARY KEY, value TEXT);" +
        "CREATE TABLE IF NOT EXISTS __procs(name TEXT PRIMARY KEY COLLATE NOCASE, body TEXT);" +
        "CREATE TABLE IF NOT EXISTS __identity(tbl TEXT COLLATE NOCASE, col TEXT COLLATE NOCASE, type TEXT, PRIMARY KEY(tbl, col));";

    // Catalog views, per connection, for IF EXISTS (SELECT ... FROM sysobjects / sys.objects ...) patterns.
    const string CatalogViews = @"
CREATE TEMP VIEW sysobjects AS SELECT name COLLATE NOCASE AS name, name COLLATE NOCASE AS id,
  CASE type WHEN 'table' THEN 'U' WHEN 'view' THEN 'V' WHEN 'index' THEN 'IX' ELSE 'TR' END AS xtype,
  CASE type WHEN 'table' THEN 'U' WHEN 'view' THEN 'V' WHEN 'index' THEN 'IX' ELSE 'TR' END AS type, 1 AS uid
  FROM main.sqlite_master WHERE name NOT LIKE 'sqlite!_%' ESCAPE '!' AND name NOT LIKE '!_!_%' ESCAPE '!'
  UNION ALL SELECT name, name, 'P', 'P', 1 FROM main.__procs;
CREATE TEMP VIEW sys_objects AS SELECT name, id AS object_id, type, CASE type WHEN 'U' THEN 'USER_TABLE' WHEN 'P' THEN 'SQL_STORED_PROCEDURE'
  WHEN 'V' THEN 'VIEW' ELSE 'OTHER' END AS type_desc, 1 AS schema_id FROM sysobjects;
CREATE TEMP VIEW sys_tables AS SELECT name, object_id, 1 AS schema_id FROM sys_objects WHERE type = 'U';
CREATE TEMP VIEW sys_procedures AS SELECT name, object_id, 1 AS schema_id FROM sys_objects WHERE type = 'P';
CREATE TEMP VIEW sys_columns AS SELECT m.name COLLATE NOCASE AS object_id, p.name COLLATE NOCASE AS name
  FROM main.sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table';
CREATE TEMP VIEW syscolumns AS SELECT object_id AS id, name FROM sys_columns;
CREATE TEMP VIEW sys_indexes AS SELECT tbl_name COLLATE NOCASE AS object_id, name COLLATE NOCASE AS name FROM main.sqlite_master WHERE type = 'index';
CREATE TEMP VIEW information_schema_tables AS SELECT 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME, 'BASE TABLE' AS TABLE_TYPE FROM sys_tables;
CREATE TEMP VIEW information_schema_columns AS SELECT 'dbo' AS TABLE_SCHEMA, m.name COLLATE NOCASE AS TABLE_NAME,
  p.name COLLATE NOCASE AS COLUMN_NAME, p.type AS DATA_TYPE FROM main.sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table';
CREATE TEMP VIEW information_schema_routines AS SELECT name AS ROUTINE_NAME, 'PROCEDURE' AS ROUTINE_TYPE FROM main.__procs;";

    static readonly Dictionary<string, ProcedureStatementBody> procCache = new();
    static long tranSeq;
    SqliteConnection conn;
    string db, loginDb;
    int tranCount;
    long tranId, rowCount;
    SqlErr lastErr;
    Dictionary<string, string> colTypes;
    long colTypesVersion = -1;

    sqlite3 H => conn.Handle;
    public long RowCount => rowCount;
    public int TranCount => tranCount;
    public int Spid => spid;
    public string Database => db;
    public SqlErr LastError => lastErr;

    void Open(string name)
    {
        var c = new SqliteConnection($"Data Source={Catalog.PathOf(name)};Mode=ReadWrite;Pooling=False");
        c.Open();
        var old = conn;
        conn = c;
        db = name;
        colTypesVersion = -1;
        old?.Dispose();
        Funcs.Register(H);
        Exec("PRAGMA busy_timeout = 30000;" + MetaTables + CatalogViews);
    }

    // ---- running SQL on SQLite ----

    sealed class Rows { public string[] Names, Decl, Origin; public List<object[]> Data = new(); }

    void Exec(string sql)
    {
        if (raw.sqlite3_exec(H, sql, out var err) != raw.SQLITE_OK) throw MapError(err, raw.sqlite3_extended_errcode(H));
    }

    Rows Run(string sql, Ctx c, params object[] positional)
    {
        if (raw.sqlite3_prepare_v2(H, sql, out sqlite3_stmt st) != raw.SQLITE_OK)
        {
            var e = MapError(raw.sqlite3_errmsg(H).utf8_to_string(), raw.sqlite3_extended_errcode(H));
            st?.Dispose();
            throw e;
        }
        using (st)
        {
            for (int i = 1, n = raw.sqlite3_bind_parameter_count(st); i <= n; i++)
            {
                var name = raw.sqlite3_bind_parameter_name(st, i).utf8_to_string();
                object v;
                if (name == null || name[0] == '?') v = positional[i - 1];
                else if (c != null && c.Vars.TryGetValue(name, out var x)) v = x.Value;
                else throw new SqlErr(137, $"Must declare the scalar variable \"{name}\".", 15);
                switch (v)
                {
                    case null: raw.sqlite3_bind_null(st, i); break;
                    case long l: raw.sqlite3_bind_int64(st, i, l); break;
                    case double d: raw.sqlite3_bind_double(st, i, d); break;
                    case byte[] b: if (b.Length == 0) raw.sqlite3_bind_zeroblob(st, i, 0); else raw.sqlite3_bind_blob(st, i, b); break;
                    default: raw.sqlite3_bind_text(st, i, Conv.Text(v)); break;
                }
            }
            int cols = raw.sqlite3_column_count(st);
            var r = new Rows { Names = new string[cols], Decl = new string[cols], Origin = new string[cols] };
            for (int i = 0; i < cols; i++)
            {
                r.Names[i] = raw.sqlite3_column_name(st, i).utf8_to_string();
                r.Decl[i] = raw.sqlite3_column_decltype(st, i).utf8_to_string();
                r.Origin[i] = raw.sqlite3_column_origin_name(st, i).utf8_to_string();
            }
            int rc;
            while ((rc = raw.sqlite3_step(st)) == raw.SQLITE_ROW)
            {
                var row = new object[cols];
                for (int i = 0; i < cols; i++)
                    row[i] = raw.sqlite3_column_type(st, i) switch
                    {
                        raw.SQLITE_INTEGER => raw.sqlite3_column_int64(st, i),
                        raw.SQLITE_FLOAT => raw.sqlite3_column_double(st, i),
                        raw.SQLITE_TEXT => raw.sqlite3_column_text(st, i).utf8_to_string(),
                        raw.SQLITE_BLOB => raw.sqlite3_column_blob(st, i).ToArray(),
                        _ => null,
                    };
                r.Data.Add(row);
            }
            if (rc != raw.SQLITE_DONE) throw MapError(raw.sqlite3_errmsg(H).utf8_to_string(), raw.sqlite3_extended_errcode(H));
            return r;
        }
    }

    object Scalar(string sql, Ctx c, params object[] positional)
    {
        var r = Run(sql, c, positional);
        return r.Data.Count > 0 && r.Data[0].Length > 0 ? r.Data[0][0] : null;
    }

    /// <summary>SQLite's error text as the SQL Server error the client code expects.</summary>
    SqlErr MapError(string msg, int code)
    {
        msg ??= "unknown SQLite error";
        string After(string prefix) => msg[(msg.IndexOf(prefix, StringComparison.Ordinal) + prefix.Length)..].Trim();
        if (msg.Contains("no such table: ")) return new(208, $"Invalid object name '{After("no such table: ").Replace("main.", "")}'.");
        if (msg.Contains("no such column: ")) return new(207, $"Invalid column name '{After("no such column: ").Split('.').Last()}'.");
        if (msg.Contains("no such function: ")) return new(195, $"'{After("no such function: ")}' is not a recognized built-in function name.", 15);
        if (msg.StartsWith("NOT NULL constraint failed: "))
        {
            var p = After("failed: ").Split('.');
            return new(515, $"Cannot insert the value NULL into column '{p.Last()}', table '{db}.dbo.{p[0]}'; column does not allow nulls. INSERT fails.", 16);
        }
        if (msg.StartsWith("UNIQUE constraint failed: "))
        {
            var t = After("failed: ").Split('.')[0];
            return code == 1555
                ? new(2627, $"Violation of PRIMARY KEY constraint 'PK_{t}'. Cannot insert duplicate key in object 'dbo.{t}'.", 14)
                : new(2601, $"Cannot insert duplicate key row in object 'dbo.{t}' with unique index 'IX_{t}'.", 14);
        }
        if (msg.Contains("already exists")) return new(2714, $"There is already an object named '{msg.Split(' ').Skip(1).FirstOrDefault()?.Trim('"')}' in the database.");
        if (msg.Contains("syntax error")) return new(102, $"Incorrect syntax near '{(msg.Contains("near \"") ? msg.Split('"')[1] : msg)}'.", 15);
        if (msg.StartsWith("Conversion failed")) return new(245, msg);
        return new(50000, msg);
    }

    // ---- batches and statements ----

    static TSqlScript Parse(string text)
    {
        var f = new TSql160Parser(true).Parse(new StringReader(text), out var errs);
        if (errs.Count > 0) throw new SqlErr(102, errs[0].Message, 15, errs[0].Line);
        return (TSqlScript)f;
    }

    void RunBatch(string text, Ctx c)
    {
        foreach (var b in Parse(text).Batches)
            foreach (var s in b.Statements)
                if (Run(s, c) == Flow.Return) return;
    }

    Flow RunList(StatementList list, Ctx c)
    {
        if (list != null)
            foreach (var s in list.Statements)
            {
                var f = Run(s, c);
                if (f != Flow.Next) return f;
            }
        return Flow.Next;
    }

    int DoneToken(Ctx c) => c.InProc ? 0xFF : 0xFD;

    Flow Run(TSqlStatement s, Ctx c)
    {
        try { return RunStatement(s, c); }
        catch (SqlErr e) when (e.Line == 1 && s.StartLine > 1) { e.Line = s.StartLine; throw; }
    }

    Flow RunStatement(TSqlStatement s, Ctx c)
    {
        switch (s)
        {
            case BeginEndBlockStatement b: return RunList(b.StatementList, c);
            case IfStatement i: return Truth(i.Predicate, c) ? Run(i.ThenStatement, c) : i.ElseStatement != null ? Run(i.ElseStatement, c) : Flow.Next;
            case WhileStatement wh:
                while (Truth(wh.Predicate, c))
                {
                    var f = Run(wh.Statement, c);
                    if (f == Flow.Break) break;
                    if (f == Flow.Return) return f;
                }
                return Flow.Next;
            case BreakStatement: return Flow.Break;
            case ContinueStatement: return Flow.Continue;
            case ReturnStatement r: c.Status = r.Expression == null ? 0 : (int)Conv.Long(Eval(r.Expression, c)); return Flow.Return;
            case TryCatchStatement tc:
                try { return RunList(tc.TryStatements, c); }
                catch (SqlErr e) { lastErr = e; return RunList(tc.CatchStatements, c); }
            case DeclareVariableStatement d:
                foreach (var x in d.Declarations)
                {
                    var t = TypeText(x.DataType);
                    c.Vars[x.VariableName.Value] = new Var { Type = t, Value = x.Value == null ? null : Conv.Coerce(Eval(x.Value, c), t) };
                }
                return Flow.Next;
            case SetVariableStatement sv:
                var v = Eval(sv.Expression, c);
                if (sv.AssignmentKind == AssignmentKind.AddEquals) v = Funcs.Add(Get(c, sv.Variable.Name), v);
                Set(c, sv.Variable.Name, v);
                return Flow.Next;
            case SelectStatement sel: Select(sel, c); return Flow.Next;
            case InsertStatement or UpdateStatement or DeleteStatement:
                Run(new Render(this, s).Of(s), c);
                rowCount = raw.sqlite3_changes(H);
                w.Done(DoneToken(c), 0x11, s is InsertStatement ? 0xC3 : s is DeleteStatement ? 0xC4 : 0xC5, rowCount);
                return Flow.Next;
            case ExecuteStatement e: Execute(e, c); return Flow.Next;
            case UseStatement u: Use(u.DatabaseName.Value); return Flow.Next;
            case CreateDatabaseStatement cd: Catalog.Create(cd.DatabaseName.Value); return Flow.Next;
            case BackupDatabaseStatement bd: BackupDatabase(bd, c); return Flow.Next;
            case DropDatabaseStatement dd:
                foreach (var n in dd.Databases)
                {
                    if (string.Equals(n.Value, db, StringComparison.OrdinalIgnoreCase))
                        throw new SqlErr(3702, $"Cannot drop database \"{n.Value}\" because it is currently in use.");
                    if (!dd.IsIfExists || Catalog.Find(n.Value) != null) Catalog.Drop(n.Value);
                }
                return Flow.Next;
            case CreateTableStatement ct: CreateTable(ct, c); return Flow.Next;
            case CreateIndexStatement ci:
                Exec($"CREATE {(ci.Unique ? "UNIQUE " : "")}INDEX {Render.Q(ci.Name.Value)} ON {Render.Table(ci.OnName)} (" +
                    string.Join(", ", ci.Columns.Select(x => Render.Q(x.Column.MultiPartIdentifier.Identifiers.Last().Value) + (x.SortOrder == SortOrder.Descending ? " DESC" : ""))) + ")");
                return Flow.Next;
            case AlterTableAddTableElementStatement at:
                var r2 = new Render(this, at);
                foreach (var col in at.Definition.ColumnDefinitions)
                    Exec($"ALTER TABLE {Render.Table(at.SchemaObjectName)} ADD COLUMN {ColumnSql(col, r2, null)}");
                foreach (var con in at.Definition.TableConstraints)
                {
                    if (con is UniqueConstraintDefinition uc)
                        Exec($"CREATE UNIQUE INDEX IF NOT EXISTS {Render.Q(uc.ConstraintIdentifier?.Value ?? "UQ_" + at.SchemaObjectName.BaseIdentifier.Value)} ON " +
                            $"{Render.Table(at.SchemaObjectName)} ({string.Join(", ", uc.Columns.Select(x => Render.Q(x.Column.MultiPartIdentifier.Identifiers.Last().Value)))})");
                    else if (con is DefaultConstraintDefinition)
                        throw new SqlErr(50000, "ALTER TABLE ... ADD DEFAULT ... FOR is not supported by the stand-in: declare the default in CREATE TABLE.");
                }
                return Flow.Next;
            case UpdateTextStatement ut:
                {
                    // UPDATETEXT table.column pointer offset delete bytes, on the row TEXTPTR named.
                    var ids = ut.Column.MultiPartIdentifier.Identifiers;
                    string table = Render.Q(ids[ids.Count - 2].Value), col = Render.Q(ids[ids.Count - 1].Value);
                    long row = long.Parse(System.Text.Encoding.ASCII.GetString((byte[])Eval(ut.TextId, c)));
                    byte[] old = Scalar($"SELECT {col} FROM {table} WHERE rowid = ?", null, row) as byte[] ?? new byte[0];
                    int at = ut.InsertOffset == null ? old.Length : (int)Conv.Long(Eval(ut.InsertOffset, c));
                    object del = ut.DeleteLength == null ? null : Eval(ut.DeleteLength, c);
                    int cut = del == null ? old.Length - at : (int)Conv.Long(del);
                    byte[] add = ut.SourceParameter == null ? new byte[0] : Eval(ut.SourceParameter, c) as byte[] ?? new byte[0];
                    byte[] now = old.Take(at).Concat(add).Concat(old.Skip(at + cut)).ToArray();
                    Run($"UPDATE {table} SET {col} = ? WHERE rowid = ?", null, now, row);
                    return Flow.Next;
                }
            case ProcedureStatementBody p: StoreProc(p, s); return Flow.Next;
            case DropProcedureStatement dp:
                foreach (var o in dp.Objects)
                {
                    Run("DELETE FROM __procs WHERE name = ?", null, o.BaseIdentifier.Value);
                    if (raw.sqlite3_changes(H) == 0 && !dp.IsIfExists)
                        throw new SqlErr(3701, $"Cannot drop the procedure '{o.BaseIdentifier.Value}', because it does not exist or you do not have permission.", 11);
                }
                return Flow.Next;
            case DropTableStatement dt:
                foreach (var o in dt.Objects)
                {
                    var exists = Scalar("SELECT 1 FROM sqlite_master WHERE type = 'table' AND name = ? COLLATE NOCASE", null, o.BaseIdentifier.Value) != null;
                    if (!exists && o.BaseIdentifier.Value.StartsWith('#')) exists = Scalar("SELECT 1 FROM temp.sqlite_master WHERE name = ?", null, o.BaseIdentifier.Value) != null;
                    if (!exists) { if (dt.IsIfExists) continue; throw new SqlErr(3701, $"Cannot drop the table '{o.BaseIdentifier.Value}', because it does not exist or you do not have permission.", 11); }
                    Exec($"DROP TABLE {Render.Table(o)}");
                    Run("DELETE FROM __identity WHERE tbl = ?", null, o.BaseIdentifier.Value);
                }
                return Flow.Next;
            case TruncateTableStatement tt:
                Exec($"DELETE FROM {Render.Table(tt.TableName)}");
                if (Scalar("SELECT 1 FROM sqlite_master WHERE name = 'sqlite_sequence'", null) != null)
                    Run("DELETE FROM sqlite_sequence WHERE name = ? COLLATE NOCASE", null, tt.TableName.BaseIdentifier.Value);
                return Flow.Next;
            case BeginTransactionStatement: Begin(); return Flow.Next;
            case CommitTransactionStatement: Commit(); return Flow.Next;
            case RollbackTransactionStatement: Rollback(); return Flow.Next;
            case RaiseErrorStatement re:
                int sev = (int)Conv.Long(Eval(re.SecondParameter, c));
                if (sev > 10) throw new SqlErr(50000, Conv.Text(Eval(re.FirstParameter, c)), sev);
                return Flow.Next;
            case ThrowStatement th:
                if (th.ErrorNumber == null) throw lastErr ?? new SqlErr(10704, "To rethrow an error, a THROW statement must be used inside a CATCH block.");
                throw new SqlErr((int)Conv.Long(Eval(th.ErrorNumber, c)), Conv.Text(Eval(th.Message, c)));
            case PrintStatement or SaveTransactionStatement: return Flow.Next;
            case var _ when s.GetType().Name.StartsWith("Set") || s.GetType().Name.StartsWith("AlterDatabase")
                            || s is PredicateSetStatement or AlterTableAlterColumnStatement or UpdateStatisticsStatement or CheckpointStatement:
                return Flow.Next;   // SET options, ALTER DATABASE ... SET: accepted and ignored
            default:
                Run(new Render(this, s).Of(s), c);
                return Flow.Next;
        }
    }

    object Get(Ctx c, string name) =>
        c.Vars.TryGetValue(name, out var v) ? v.Value : throw new SqlErr(137, $"Must declare the scalar variable \"{name}\".", 15);

    void Set(Ctx c, string name, object value)
    {
        if (!c.Vars.TryGetValue(name, out var v)) throw new SqlErr(137, $"Must declare the scalar variable \"{name}\".", 15);
        v.Value = Conv.Coerce(value, v.Type);
    }

    object Eval(ScalarExpression e, Ctx c)
    {
        if (e is VariableReference v) return Get(c, v.Name);
        return Scalar("SELECT " + new Render(this, e).Of(e), c);
    }

    bool Truth(BooleanExpression e, Ctx c)
    {
        // A predicate that starts with EXISTS has its span start at the subquery: the keyword is taken in.
        var t = e.ScriptTokenStream;
        int a = e.FirstTokenIndex;
        for (int i = a - 1; i >= 0 && t[i].TokenType is TSqlTokenType.WhiteSpace or TSqlTokenType.Exists; i--)
            if (t[i].TokenType == TSqlTokenType.Exists) { a = i; break; }
        return Scalar($"SELECT CASE WHEN {new Render(this, e).Range(a, e.LastTokenIndex)} THEN 1 ELSE 0 END", c) is long l && l == 1;
    }

    void Select(SelectStatement sel, Ctx c)
    {
        if (sel.Into != null) throw new SqlErr(50000, "SELECT ... INTO is not supported by the stand-in.");
        if (sel.QueryExpression is QuerySpecification qs && qs.SelectElements.Any(e => e is SelectSetVariable))
        {
            // SELECT @v = expr, ... FROM ...: the last row wins; no row leaves the variables as they were.
            var r = new Render(this, sel);
            var els = qs.SelectElements.OfType<SelectSetVariable>().ToList();
            var sql = "SELECT " + string.Join(", ", els.Select(e => r.Of(e.Expression))) + " " + r.Range(qs.SelectElements.Last().LastTokenIndex + 1, qs.LastTokenIndex)
                + (qs.TopRowFilter != null ? " LIMIT " + r.Of(qs.TopRowFilter.Expression) : "");
            var rows = Run(sql, c);
            foreach (var row in rows.Data)
                for (int i = 0; i < els.Count; i++)
                    Set(c, els[i].Variable.Name, els[i].AssignmentKind == AssignmentKind.AddEquals ? Funcs.Add(Get(c, els[i].Variable.Name), row[i]) : row[i]);
            rowCount = rows.Data.Count;
            return;
        }
        var result = Run(new Render(this, sel).Of(sel), c);
        Emit(result, FirstSpec(sel.QueryExpression), c);
        rowCount = result.Data.Count;
        w.Done(DoneToken(c), 0x11, 0xC1, rowCount);
    }

    static QuerySpecification FirstSpec(QueryExpression q) => q switch
    {
        QuerySpecification s => s,
        BinaryQueryExpression b => FirstSpec(b.FirstQueryExpression),
        QueryParenthesisExpression p => FirstSpec(p.QueryExpression),
        _ => null,
    };

    /// <summary>COLMETADATA and ROWs: the declared T-SQL type of a column where known, else the expression's, else the values'.</summary>
    void Emit(Rows r, QuerySpecification spec, Ctx c)
    {
        int n = r.Names.Length;
        var els = spec != null && spec.SelectElements.Count == n && spec.SelectElements.All(e => e is SelectScalarExpression)
            ? spec.SelectElements.Cast<SelectScalarExpression>().ToList() : null;
        var names = (string[])r.Names.Clone();
        var types = new TdsType[n];
        for (int i = 0; i < n; i++)
        {
            var decl = r.Decl[i];
            if (decl != null && decl.Equals("INTEGER", StringComparison.OrdinalIgnoreCase)) decl = ColType(r.Origin[i]) ?? "int";
            if (els != null)
            {
                decl ??= Infer(els[i].Expression, c);
                if (els[i].ColumnName != null) names[i] = els[i].ColumnName.Value;
                else if (els[i].Expression is not ColumnReferenceExpression) names[i] = "";
            }
            var values = r.Data.Select(row => row[i]);
            types[i] = (TdsType.FromDecl(decl) ?? TdsType.FromValues(values)).Fit(values);
        }
        w.Result(names, types, r.Data);
    }

    /// <summary>The declared type of a column, by column name, over all tables (identity columns from __identity).</summary>
    string ColType(string column)
    {
        if (column == null) return null;
        var version = (long)Scalar("PRAGMA schema_version", null);
        if (version != colTypesVersion || colTypes == null)
        {
            colTypes = new(StringComparer.OrdinalIgnoreCase);
            foreach (var row in Run("SELECT p.name, p.type FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table'", null).Data)
                colTypes.TryAdd((string)row[0], (string)row[1]);
            foreach (var row in Run("SELECT col, type FROM __identity", null).Data) colTypes[(string)row[0]] = (string)row[1];
            colTypesVersion = version;
        }
        return colTypes.TryGetValue(column, out var t) ? t : null;
    }

    static bool IsText(string type) => TdsType.FromDecl(type)?.Kind == K.Text;

    /// <summary>The T-SQL type of an expression, where it can be told without running it.</summary>
    string Infer(ScalarExpression e, Ctx c)
    {
        switch (e)
        {
            case ColumnReferenceExpression cr when cr.MultiPartIdentifier != null: return ColType(cr.MultiPartIdentifier.Identifiers.Last().Value);
            case VariableReference v: return c.Vars.TryGetValue(v.Name, out var x) ? x.Type : null;
            case GlobalVariableExpression g:
                return g.Name.ToLowerInvariant() switch { "@@identity" => "numeric(38,0)", "@@version" or "@@servername" or "@@language" => "nvarchar(256)", _ => "int" };
            case StringLiteral: return "nvarchar(4000)";
            case IntegerLiteral: return "int";
            case CastCall cc: return TypeText(cc.DataType);
            case ConvertCall cv: return TypeText(cv.DataType);
            case ParenthesisExpression p: return Infer(p.Expression, c);
            case UnaryExpression u: return Infer(u.Expression, c);
            case BinaryExpression b: return IsText(Infer(b.FirstExpression, c)) || IsText(Infer(b.SecondExpression, c)) ? "nvarchar(4000)" : null;
            case ScalarSubquery sq: return FirstSpec(sq.QueryExpression)?.SelectElements.FirstOrDefault() is SelectScalarExpression s ? Infer(s.Expression, c) : null;
            case CoalesceExpression co: return co.Expressions.Select(x => Infer(x, c)).FirstOrDefault(t => t != null);
            case NullIfExpression ni: return Infer(ni.FirstExpression, c);
            case SearchedCaseExpression sc: return sc.WhenClauses.Select(x => Infer(x.ThenExpression, c)).Append(sc.ElseExpression == null ? null : Infer(sc.ElseExpression, c)).FirstOrDefault(t => t != null);
            case SimpleCaseExpression sc: return sc.WhenClauses.Select(x => Infer(x.ThenExpression, c)).Append(sc.ElseExpression == null ? null : Infer(sc.ElseExpression, c)).FirstOrDefault(t => t != null);
            case IIfCall ii: return Infer(ii.ThenExpression, c) ?? Infer(ii.ElseExpression, c);
            case LeftFunctionCall or RightFunctionCall: return "nvarchar(4000)";
            case ParameterlessCall pc: return pc.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? "datetime" : "nvarchar(128)";
            case FunctionCall f:
                switch (f.FunctionName.Value.ToLowerInvariant())
                {
                    case "count": return "int";
                    case "count_big": return "bigint";
                    case "max" or "min" or "sum" or "avg" or "isnull" or "abs" or "round":
                        return f.Parameters.Count > 0 ? Infer(f.Parameters[0], c) : null;
                    case "getdate" or "getutcdate" or "sysdatetime" or "sysutcdatetime" or "dateadd": return "datetime";
                    case "newid" or "newsequentialid": return "uniqueidentifier";
                    case "datediff" or "datepart" or "len" or "charindex" or "year" or "month" or "day" or "datalength": return "int";
                    case "scope_identity" or "ident_current": return "numeric(38,0)";
                    case "upper" or "lower" or "ltrim" or "rtrim" or "trim" or "replace" or "substring" or "replicate" or "db_name"
                        or "user_name" or "suser_sname" or "host_name" or "app_name" or "error_message" or "object_name": return "nvarchar(4000)";
                }
                return null;
        }
        return null;
    }

    public static string TypeText(DataTypeReference d)
    {
        if (d is SqlDataTypeReference s)
        {
            var n = s.SqlDataTypeOption.ToString().ToLowerInvariant();
            return s.Parameters.Count == 0 ? n : n + "(" + string.Join(",", s.Parameters.Select(p => p is MaxLiteral ? "2147483647" : p.Value)) + ")";
        }
        var name = d.Name.BaseIdentifier.Value.ToLowerInvariant();
        return name == "sysname" ? "nvarchar(128)" : name;
    }

    // ---- procedures ----

    void Execute(ExecuteStatement e, Ctx c)
    {
        var spec = e.ExecuteSpecification;
        if (spec.ExecutableEntity is ExecutableStringList sl)
        {
            RunBatch(string.Concat(sl.Strings.Select(x => Conv.Text(Eval(x, c)))), new Ctx { InProc = c.InProc });
            return;
        }
        var pr = (ExecutableProcedureReference)spec.ExecutableEntity;
        var name = pr.ProcedureReference?.ProcedureReference?.Name?.BaseIdentifier?.Value
                   ?? Conv.Text(Get(c, pr.ProcedureReference.ProcedureVariable.Name));
        var args = pr.Parameters.Select(p => new Arg
        {
            Name = p.Variable?.Name,
            Output = p.IsOutput,
            Default = p.ParameterValue is DefaultLiteral,
            Value = p.ParameterValue switch { DefaultLiteral => null, IdentifierLiteral il => il.Value, var x => Eval(x, c) },
            Type = p.ParameterValue is VariableReference vr && c.Vars.TryGetValue(vr.Name, out var vv) ? vv.Type : Infer(p.ParameterValue, c),
        }).ToList();
        var (status, outs) = CallProc(StripName(name), args, c);
        for (int i = 0; i < args.Count; i++)
            if (args[i].Output && pr.Parameters[i].ParameterValue is VariableReference target) Set(c, target.Name, outs[i]);
        if (spec.Variable != null) Set(c, spec.Variable.Name, (long)status);
        if (!c.InProc) { w.ReturnStatus(status); w.Done(0xFE, 0x01, 0xE0, 0); }
    }

    /// <summary>Runs a procedure (stored, or one of the system ones known here). Returns its status and each argument's final value.</summary>
    (int status, object[] outs) CallProc(string name, List<Arg> args, Ctx caller)
    {
        var outs = args.Select(a => a.Value).ToArray();
        switch (name.ToLowerInvariant())
        {
            case "sp_databases":
                var dbs = Catalog.List();
                w.Result(new[] { "DATABASE_NAME", "DATABASE_SIZE", "REMARKS" }, new[] { new TdsType(K.Text), new TdsType(K.Int, 4), new TdsType(K.Text) },
                    dbs.Select(d => new object[] { d.name, d.kb, null }).ToList());
                w.Done(0xFF, 0x11, 0xC1, dbs.Count);
                return (0, outs);
            case "sp_spaceused":
                double mb = new FileInfo(Catalog.PathOf(db)).Length / 1048576.0;
                w.Result(new[] { "database_name", "database_size", "unallocated space" }, new[] { new TdsType(K.Text), new TdsType(K.Text), new TdsType(K.Text) },
                    new List<object[]> { new object[] { db, mb.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " MB", "0.00 MB" } });
                w.Done(0xFF, 0x11, 0xC1, 1);
                return (0, outs);
            case "sp_executesql":
                if (args.Count == 0 || args[0].Value is not string stmt) throw new SqlErr(214, "Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'.");
                var c = new Ctx { InProc = true };
                for (int i = 1; i < args.Count; i++)
                    if (args[i].Name != null && !args[i].Name.Equals("@params", StringComparison.OrdinalIgnoreCase))
                        c.Vars[args[i].Name] = new Var { Type = args[i].Type, Value = args[i].Value };
                RunBatch(stmt, c);
                for (int i = 1; i < args.Count; i++)
                    if (args[i].Name != null && c.Vars.TryGetValue(args[i].Name, out var v)) outs[i] = v.Value;
                return (0, outs);
            case "sp_password" or "sp_dboption" or "sp_configure" or "sp_addextendedproperty" or "sp_fulltext_database" or "sp_reset_connection":
                return (0, outs);
        }
        var text = Scalar("SELECT body FROM __procs WHERE name = ?", null, name) as string
                   ?? throw new SqlErr(2812, $"Could not find stored procedure '{name}'.");
        ProcedureStatementBody body;
        lock (procCache)
            if (!procCache.TryGetValue(text, out body))
                procCache[text] = body = (ProcedureStatementBody)Parse(text).Batches[0].Statements[0];
        var ps = body.Parameters;
        if (args.Count > ps.Count) throw new SqlErr(8144, $"Procedure or function {name} has too many arguments specified.");
        var given = new int[ps.Count];
        Array.Fill(given, -1);
        for (int i = 0; i < args.Count; i++)
        {
            int j = args[i].Name == null ? i : ps.ToList().FindIndex(p => p.VariableName.Value.Equals(args[i].Name, StringComparison.OrdinalIgnoreCase));
            if (j < 0) throw new SqlErr(8145, $"{args[i].Name} is not a parameter for procedure {name}.");
            if (!args[i].Default) given[j] = i;
        }
        var ctx = new Ctx { InProc = true };
        for (int j = 0; j < ps.Count; j++)
        {
            var p = ps[j];
            var type = TypeText(p.DataType);
            object value = given[j] >= 0 ? args[given[j]].Value
                : p.Value != null ? Eval(p.Value, ctx)
                : throw new SqlErr(201, $"Procedure or function '{name}' expects parameter '{p.VariableName.Value}', which was not supplied.");
            ctx.Vars[p.VariableName.Value] = new Var { Type = type, Value = Conv.Coerce(value, type) };
        }
        try { RunList(body.StatementList, ctx); }
        catch (SqlErr e) { e.Proc ??= name; throw; }
        for (int j = 0; j < ps.Count; j++)
            if (given[j] >= 0) outs[given[j]] = ctx.Vars[ps[j].VariableName.Value].Value;
        return (ctx.Status, outs);
    }

    void StoreProc(ProcedureStatementBody p, TSqlStatement s)
    {
        var name = p.ProcedureReference.Name.BaseIdentifier.Value;
        var text = string.Concat(Enumerable.Range(s.FirstTokenIndex, s.LastTokenIndex - s.FirstTokenIndex + 1).Select(i => s.ScriptTokenStream[i].Text));
        bool exists = Scalar("SELECT 1 FROM __procs WHERE name = ?", null, name) != null;
        var kind = s.GetType().Name;
        if (kind.StartsWith("Create") && !kind.Contains("OrAlter") && exists)
            throw new SqlErr(2714, $"There is already an object named '{name}' in the database.");
        if (kind.StartsWith("Alter") && !exists) throw new SqlErr(208, $"Invalid object name '{name}'.");
        Run("INSERT OR REPLACE INTO __procs(name, body) VALUES (?, ?)", null, name, text);
    }

    // ---- DDL ----

    void CreateTable(CreateTableStatement ct, Ctx c)
    {
        var name = ct.SchemaObjectName.BaseIdentifier.Value;
        var r = new Render(this, ct);
        var def = ct.Definition;
        var identity = def.ColumnDefinitions.FirstOrDefault(x => x.IdentityOptions != null);
        var pk = def.TableConstraints.OfType<UniqueConstraintDefinition>().FirstOrDefault(u => u.IsPrimaryKey)?.Columns
            .Select(x => x.Column.MultiPartIdentifier.Identifiers.Last().Value).ToList();
        var defaults = def.TableConstraints.OfType<DefaultConstraintDefinition>().Where(d => d.Column != null)
            .ToDictionary(d => d.Column.Value, d => d.Expression, StringComparer.OrdinalIgnoreCase);
        var parts = new List<string>();
        foreach (var col in def.ColumnDefinitions)
        {
            if (col.Constraints.OfType<UniqueConstraintDefinition>().Any(u => u.IsPrimaryKey)) pk ??= new() { col.ColumnIdentifier.Value };
            parts.Add(ColumnSql(col, r, defaults.GetValueOrDefault(col.ColumnIdentifier.Value)));
        }
        foreach (var u in def.TableConstraints.OfType<UniqueConstraintDefinition>().Where(u => !u.IsPrimaryKey))
            parts.Add($"UNIQUE ({string.Join(", ", u.Columns.Select(x => Render.Q(x.Column.MultiPartIdentifier.Identifiers.Last().Value)))})");
        if (pk != null && !(identity != null && pk.Count == 1 && pk[0].Equals(identity.ColumnIdentifier.Value, StringComparison.OrdinalIgnoreCase)))
            parts.Add($"{(identity != null ? "UNIQUE" : "PRIMARY KEY")} ({string.Join(", ", pk.Select(Render.Q))})");
        bool temp = name.StartsWith('#');
        Exec($"CREATE {(temp ? "TEMP " : "")}TABLE {Render.Q(name)} (\n  {string.Join(",\n  ", parts)}\n)");
        if (identity != null && !temp)
        {
            Run("INSERT OR REPLACE INTO __identity VALUES (?, ?, ?)", null, name, identity.ColumnIdentifier.Value, TypeText(identity.DataType));
            var seed = identity.IdentityOptions.IdentitySeed == null ? 1 : Conv.Long(Eval(identity.IdentityOptions.IdentitySeed, c));
            if (seed != 1) Run("INSERT INTO sqlite_sequence(name, seq) VALUES (?, ?)", null, name, seed - 1);
        }
    }

    /// <summary>One column of CREATE TABLE / ALTER TABLE ADD, keeping the T-SQL type as SQLite's declared type.</summary>
    string ColumnSql(ColumnDefinition col, Render r, ScalarExpression tableDefault)
    {
        var q = Render.Q(col.ColumnIdentifier.Value);
        if (col.IdentityOptions != null) return q + " INTEGER PRIMARY KEY AUTOINCREMENT";
        if (col.ComputedColumnExpression != null) return $"{q} AS ({r.Of(col.ComputedColumnExpression)})";
        var type = TypeText(col.DataType);
        var kind = TdsType.FromDecl(type)?.Kind;
        var sql = q + " " + type + (kind is K.Text or K.Guid ? " COLLATE NOCASE" : "");
        if (col.Constraints.OfType<NullableConstraintDefinition>().Any(n => !n.Nullable)) sql += " NOT NULL";
        if (col.Constraints.OfType<UniqueConstraintDefinition>().Any(u => !u.IsPrimaryKey)) sql += " UNIQUE";
        var dflt = col.DefaultConstraint?.Expression ?? tableDefault;
        if (dflt != null) sql += $" DEFAULT ({r.Of(dflt)})";
        return sql;
    }

    // ---- databases and transactions ----

    void Use(string name)
    {
        var found = Catalog.Find(name) ?? throw new SqlErr(911, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");
        if (found == db) return;
        var old = db;
        Open(found);
        w.EnvChange(1, found, old);
    }

    void Begin()
    {
        if (tranCount++ > 0) return;
        Exec("BEGIN IMMEDIATE");
        tranId = Interlocked.Increment(ref tranSeq);
        w.EnvChange(8, BitConverter.GetBytes(tranId), Array.Empty<byte>());
    }

    void Commit()
    {
        if (tranCount == 0) throw new SqlErr(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        if (--tranCount > 0) return;
        Exec("COMMIT");
        w.EnvChange(9, Array.Empty<byte>(), BitConverter.GetBytes(tranId));
    }

    void Rollback()
    {
        if (tranCount == 0) throw new SqlErr(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        tranCount = 0;
        Exec("ROLLBACK");
        w.EnvChange(10, Array.Empty<byte>(), BitConverter.GetBytes(tranId));
    }
}

/*
 * Checks that DbTable turns a MySQL CREATE TABLE statement into C# source. One test looks for
 * expected fragments in ClassOut: the class name, SqlName attributes, enum members, the
 * constructor and the cache key. The other compiles ClassOut with Roslyn and requires no errors.
 * Both start from the shared Schema text, and the theory swaps in other unique-key clauses.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using VelvoVex.Data.DataClients.MySqlConnector.BuildStandardDatabaseClass;

namespace VelvoVex.Data.DataClients.MySqlConnector.Tests;

public class DbTableTests
{
    /// <summary>
    /// Each column feeds an assertion below: an unsigned auto-increment key, a trailing SQL
    /// comment, a nullable column, an enum value with a space, a current_timestamp default and a
    /// two-column unique key.
    /// </summary>
    private const string Schema = "CREATE TABLE `tg_demo_log` (\n" +
        "  `rec_id` int(11) unsigned NOT NULL AUTO_INCREMENT,\n" +
        "  `comp_code` varchar(10) NOT NULL, -- owner\n" +
        "  `note` varchar(255) DEFAULT NULL,\n" +
        "  `state` enum('in use','done') NOT NULL,\n" +
        "  `created` timestamp NOT NULL DEFAULT current_timestamp(),\n" +
        "  PRIMARY KEY (`rec_id`),\n" +
        "  UNIQUE KEY `uk` (`comp_code`,`note`)\n" +
        ") ENGINE=InnoDB DEFAULT CHARSET=latin1";

    [Fact]
    public void CreateTableTextBecomesAClass()
    {
        var t = new DbTable(Schema, false, false, "My.Ns");
        // The table name tg_demo_log is split at its underscores and each part capitalised, giving
        // TgDemoLog.
        Assert.Equal("TgDemoLog", t.ClassName);
        Assert.Contains("namespace My.Ns {", t.ClassOut);
        Assert.Contains("[SqlName(\"tg_demo_log\")]\r\npublic partial class TgDemoLog : IDbCrud {", t.ClassOut);
        // int(11) unsigned maps to uint, and the auto-increment key gets only a private setter.
        Assert.Contains("[SqlName(\"rec_id\", PrimaryKey: true, AutoIncrement: true)]\r\npublic uint RecId { get; private set; }", t.ClassOut);
        Assert.Contains("[SqlName(\"note\", Nullable: true)]\r\npublic string Note", t.ClassOut);
        // The enum value "in use" becomes the member @inUse, and the SQL text is kept in a
        // Description attribute.
        Assert.Contains("[Description(\"in use\")]\r\n  @inUse,", t.ClassOut);
        Assert.Contains("[SqlName(\"created\", CreatedTimeStamp: true)]", t.ClassOut);
        // The constructor takes comp_code, note and state, and leaves out the auto-increment key
        // and the timestamp column.
        Assert.Contains("public TgDemoLog(string compCode, string note, EState state) {", t.ClassOut);
        // The cache key is "UK0_" followed by the first unique key's column values, joined by
        // underscores.
        Assert.Contains("string cacheKey = string.Format(\"UK0_{0}_{1}\", compCode, note);", t.ClassOut);
        Assert.Contains("public string CacheTableName => \"tg_demo_log\";", t.ClassOut);
        // The "-- owner" SQL comment must not leak into the generated source.
        Assert.DoesNotContain("owner", t.ClassOut);
        // A line break after TABLE still yields the same class name; this call leaves out the
        // namespace argument.
        Assert.Equal("TgDemoLog", new DbTable(Schema.Replace("TABLE ", "TABLE\n"), false, false).ClassName);
    }

    [Theory]
    [InlineData("`uk` (`comp_code`,`note`)", "rec = Select(sql, compCode, note, useCache: false);")]
    [InlineData("`uk` (`comp_code`),\n  UNIQUE KEY `uk_note` (`note`),\n  UNIQUE KEY `uk_id` (`rec_id`)", "rec = Select_Note(sql, note, useCache: false);")]
    public void GeneratedClassCompilesAgainstTheLibrary(string uniqueKeys, string uniqueKeyLookup)
    {
        // The second case replaces the two-column key with three single-column unique keys.
        var t = new DbTable(Schema.Replace("`uk` (`comp_code`,`note`)", uniqueKeys), false, false, "My.Ns");
        // The references are every assembly on the runtime's trusted platform list, so the
        // generated class is compiled against what the test process itself can load.
        var references = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator).Select(p => MetadataReference.CreateFromFile(p));
        var compilation = CSharpCompilation.Create("Generated", new[] { CSharpSyntaxTree.ParseText(t.ClassOut) }, references, new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
        // The error diagnostics are joined and compared with "", so a failing run prints every
        // compile error.
        Assert.Equal("", string.Join("\n", compilation.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error)));
        Assert.Contains(uniqueKeyLookup, t.ClassOut);
    }
}

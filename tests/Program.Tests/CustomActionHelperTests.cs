/*
 * Tests installer custom-action helpers: splitting custom action data into keys and values,
 * mapping SQL errors to result values, and choosing Russian or English message tables by locale
 * code. SqlErrorNumber builds real SqlException objects through reflection, so HandleException
 * sees the error numbers it maps.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using CAUtil;
using CAUtil.CheckSql;
using Xunit;

public class CustomActionHelperTests
{
    [Fact]
    public void CustomActionDataSplitsOnSemicolonAndFirstEquals()
    {
        // Splitting at ';' drops the empty entry between the two semicolons, and each entry splits
        // at its first '=', so COMMAND keeps "set A=1".
        var data = CustomActionHelper.StringReader.ReadCustomActionData("COMMAND=set A=1;;DIRECTORY=C:\\x");
        Assert.Equal(2, data.Count);
        Assert.Equal("set A=1", data["COMMAND"]);
        Assert.Equal("C:\\x", data["DIRECTORY"]);
    }

    /// <summary>
    /// SqlException has no public constructor: build one with the given error number as the client
    /// library does.
    /// </summary>
    private static SqlException SqlErrorNumber(int number)
    {
        const BindingFlags internals = BindingFlags.NonPublic | BindingFlags.Instance;
        // GetConstructor returns null unless the parameter types match an internal constructor
        // exactly, and in that case Invoke fails.
        var error = (SqlError)typeof(SqlError).GetConstructor(internals, null,
            new[] { typeof(int), typeof(byte), typeof(byte), typeof(string), typeof(string), typeof(string), typeof(int), typeof(Exception) }, null)
            .Invoke(new object[] { number, (byte)0, (byte)0, "server", "message", "", 0, null });
        // The true argument lets Activator use the non-public constructor.
        var errors = (SqlErrorCollection)Activator.CreateInstance(typeof(SqlErrorCollection), true);
        typeof(SqlErrorCollection).GetMethod("Add", internals).Invoke(errors, new object[] { error });
        return (SqlException)typeof(SqlException).GetMethod("CreateException", BindingFlags.NonPublic | BindingFlags.Static, null,
            new[] { typeof(SqlErrorCollection), typeof(string) }, null).Invoke(null, new object[] { errors, "" });
    }

    [Fact]
    public void SqlErrorNumbersMapToResults()
    {
        Assert.Equal(result.cannotFindInstance, SqlErrorHandler.HandleException(SqlErrorNumber(-1)));
        Assert.Equal(result.inaccessibleSqlServer, SqlErrorHandler.HandleException(SqlErrorNumber(2)));
        Assert.Equal(result.badAddress, SqlErrorHandler.HandleException(SqlErrorNumber(53)));
        Assert.Equal(result.badCredenitials, SqlErrorHandler.HandleException(SqlErrorNumber(18456)));
        // Error 4060 counts as OK, and 208 as a wrong database connection.
        Assert.Equal(result.OK, SqlErrorHandler.HandleException(SqlErrorNumber(4060)));
        Assert.Equal(result.wrongDbConnection, SqlErrorHandler.HandleException(SqlErrorNumber(208)));
        // An exception that is not a SqlException maps to somethingWrong.
        Assert.Equal(result.somethingWrong, SqlErrorHandler.HandleException(new InvalidOperationException()));
    }

    [Fact]
    public void SqlTextsAreRussianFor1049AndEnglishOtherwise()
    {
        // Code 1049 selects the Russian texts, and 1033 gives English.
        Assert.Equal("Недоступен SQL сервер.", new LocalizationSql("1049").str["inaccessibleSqlServer"]);
        Assert.Equal("Заполнены не все поля.", new LocalizationSql("1049").str["emptyFields"]);
        Assert.Equal("Cannot access SQL Server.", new LocalizationSql("1033").str["inaccessibleSqlServer"]);
        Assert.Equal("Some fields are empty.", new Localization("1033").str["emptyFields"]);
    }
}

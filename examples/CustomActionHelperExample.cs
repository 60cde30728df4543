/*
 * Builds an installer session by hand, reads its properties through the immediate session wrapper,
 * tries an SQL Server connection with them and classifies the outcome. A connection that succeeds
 * is reported as baseAlreadyExists, and an exception is mapped by SqlErrorHandler. Any outcome
 * other than OK then shows a retry/cancel box with texts in the product language and logs the
 * answer.
 */
using System;
using System.Collections.Generic;
using CAUtil;
using CAUtil.CheckSql;
using CAUtil.MBox;
using CustomActionHelper;
using Microsoft.Deployment.WindowsInstaller;

namespace Examples
{
    /// <summary>
    /// CustomActionHelper: an installer's database check. The installer properties name an SQL
    /// Server; the check connects, classifies a failure and asks the user in the product's
    /// language (1049 Russian, else English). Without "show" the test boxes answer at random.
    /// Args: [server address] [language] [show].
    /// </summary>
    public static class CustomActionHelperExample
    {
        public static void Run(string[] args)
        {
            var session = new Session();
            session["ADDRESS"] = args.Length > 0 ? args[0] : "localhost";
            session["CATALOG"] = "Transcriber";
            session["STARTONACCOUNT"] = "1";
            session["ACCOUNT"] = "setup";
            session["PASSWORD"] = "secret";
            session["ProductLanguage"] = args.Length > 1 ? args[1] : "1049";
            // CustomActionData is key=value pairs joined by semicolons, the form
            // ReadCustomActionData splits below.
            session["CustomActionData"] = "ADDRESS=" + session["ADDRESS"] + ";CATALOG=" + session["CATALOG"];
            bool show = args.Length > 2 && args[2] == "show";

            var immediate = new SessionWrapperImmediate(session);
            foreach (var pair in StringReader.ReadCustomActionData(immediate["CustomActionData"]))
                immediate.Log("CustomActionData {0} = {1}", pair.Key, pair.Value);

            var parameters = new Dictionary<string, string>();
            foreach (var key in new[] { "STARTONACCOUNT", "ADDRESS", "CATALOG", "ACCOUNT", "PASSWORD" })
                parameters[key] = immediate[key];
            result outcome;
            try
            {
                ConnectSql.tryConnectDB(parameters);
                // OK can only come from HandleException, so a connection that succeeds still
                // reaches the message box below.
                outcome = result.baseAlreadyExists;
            }
            catch (Exception e)
            {
                outcome = SqlErrorHandler.HandleException(e);
            }
            // Messages that ConnectSql gathered during the attempt are copied into the session
            // log.
            ConnectSql.Log.ForEach(immediate.Log);
            immediate.Log("database check: " + outcome);
            if (outcome == result.OK)
                return;

            // TestRetryCancel answers without the user; "show" gives a real RetryCancel box.
            var box = MessageBoxFactory.makeMessageBox(show ? realisedMBoxButtons.RetryCancel : realisedMBoxButtons.TestRetryCancel);
            var texts = new LocalizationSql(immediate["ProductLanguage"]).str;
            // texts is keyed by the outcome's name and by the key "can't countinue install" as
            // spelled. The box gets the same outcome name and texts.
            immediate.Log("{0} {1} -> {2}", texts[outcome.ToString()], texts["can't countinue install"], box.showMessageBox(outcome.ToString(), texts));
        }
    }
}

/*
 * Runs licence activation against a LicenceServer.Server started at the URL in the httpPath app
 * setting and disposed after each test. The server refuses the login request, so one-step
 * activation and activation by file both fail and carry its refusal text; the file variant writes
 * the result back into the request XML. A missing request file and a loopback ping check are
 * tested without the server.
 */
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml;
using EMSWrapper;
using Xunit;

public class EMSWrapperTests
{
    private static LicenceServer.Server StartServer()
    {
        return new LicenceServer.Server(ConfigurationManager.AppSettings["httpPath"]);
    }

    [Fact]
    public void OneStepActivationIsRefusedWithTheServersText()
    {
        using (StartServer())
        {
            var input = new Dictionary<int, string> { { 1, "KEY-1" }, { 2, "" }, { 3, "Иван Петров" }, { 4, "ivan@example.org" } };
            var result = new OneStepActivationFactory().Create().OneStepActivation(ref input, 5);

            // A refusal gives no activations and no v2c text.
            Assert.False(result.success);
            Assert.Contains("отклонил запрос POST /ems/v71/ws/loginByProductKey.ws", result.errorTextActivation);
            Assert.Equal(0, result.activationsDone);
            Assert.True(string.IsNullOrEmpty(result.v2c));
        }
    }

    [Fact]
    public void ActivationByFileAppendsOneFailedResult()
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, "<Request>\r\n<UserName>Иван Петров</UserName>\r\n<Email>ivan@example.org</Email>\r\n<ProductKey>KEY-1</ProductKey>\r\n</Request>");
        try
        {
            using (StartServer())
            {
                // ActivateByFile returns 0 even though activation failed; the outcome is written
                // into the file.
                Assert.Equal(0, OneStepActivationImpl.ActivateByFile(path));
                // a second run replaces the first result
                Assert.Equal(0, OneStepActivationImpl.ActivateByFile(path));
            }

            var doc = new XmlDocument();
            doc.Load(path);
            // The request fields stay, and exactly one failed ActivationResult follows them.
            Assert.Equal("KEY-1", doc.SelectSingleNode("/Request/ProductKey").InnerText);
            var results = doc.SelectNodes("/Request/ActivationResult");
            Assert.Equal(1, results.Count);
            Assert.Equal("false", results[0]["success"].InnerText);
            Assert.Contains("отклонил запрос POST", results[0]["errorTextActivation"].InnerText);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void ActivationByFileOfAMissingFileReturns200()
    {
        // A missing file gives 200 instead of an exception.
        Assert.Equal(200, OneStepActivationImpl.ActivateByFile(Path.Combine(Path.GetTempPath(), "нет-такого-файла.xml")));
    }

    [Fact]
    public void EveryPingOfThisMachineIsAnswered()
    {
        Examples.Program.PutStandInProgramsOnPath();
        // A ratio of 1 means both of the two pings to loopback were answered.
        Assert.Equal(1, PingChecker.PingRatio("127.0.0.1", 2));
    }
}

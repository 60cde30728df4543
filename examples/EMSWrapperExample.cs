using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;
using EMSWrapper;

namespace Examples
{
    /// <summary>
    /// EMSWrapper: licence activation against the licence server named by the exe's appSettings
    /// (httpPath), here the refusing stand-in: one-step activation, activation by request file, the
    /// emulator replaying the result, the vendor login, and the local fingerprint from the dongle runtime (no key);
    /// then the share of pings answered by pingHost (this machine) and by a name that does not resolve,
    /// through stubs/Ping's stand-in for Windows' ping.
    /// Args: [product key] [user name] [mail].
    /// </summary>
    public static class EMSWrapperExample
    {
        public static void Run(string[] args)
        {
            var key = args.Length > 0 ? args[0] : "0f1e2d3c-0000-4000-8000-000000000001";
            var name = args.Length > 1 ? args[1] : "Иван Петров";
            var mail = args.Length > 2 ? args[2] : "ivan@example.org";
            var factory = new OneStepActivationFactory();

            using (new LicenceServer.Server(ConfigurationManager.AppSettings["httpPath"]))
            {
                var input = new Dictionary<int, string> { { 1, key }, { 2, "" }, { 3, name }, { 4, mail } };
                var result = factory.Create().OneStepActivation(ref input, 5);
                Print("one-step activation", result);

                var request = Path.Combine(Path.GetTempPath(), "activation-request.xml");
                File.WriteAllText(request, string.Format("<Request>\r\n<UserName>{0}</UserName>\r\n<Email>{1}</Email>\r\n<ProductKey>{2}</ProductKey>\r\n</Request>", name, mail, key), Encoding.UTF8);
                Console.WriteLine("activation by file returned {0}; {1} now holds:", OneStepActivationImpl.ActivateByFile(request), request);
                Console.WriteLine(File.ReadAllText(request));

                Print("emulator (replays the result after 200 ms)", factory.CreateEmulator(result, 200).OneStepActivation(ref input, 5));

                var vendor = new EMSWrapper.EMSWrapper().verifyLogin("vendor", "password");
                Console.WriteLine("vendor login: error={0}, {1}", vendor.isError, vendor.ErrorMessage);
            }

            using (var activator = new LicenseActivator())
            {
                Console.WriteLine("local fingerprint read: {0} ({1})", activator.OnlineC2V(), activator.GetErrorText());
            }

            Console.WriteLine("ping ratio of {0}: {1}", ConfigurationManager.AppSettings["pingHost"], PingChecker.GetPingRatioForEMS());
            Console.WriteLine("ping ratio of no-such-host.invalid: {0}", PingChecker.PingRatio("no-such-host.invalid", 2));
        }

        private static void Print(string what, ActivationResult result)
        {
            Console.WriteLine("{0}: success={1}, activations {2} of {3}", what, result.success, result.activationsDone, result.activationsTotal);
            Console.WriteLine("  error: " + result.errorTextActivation);
            if (!string.IsNullOrEmpty(result.errorTextCustomer))
                Console.WriteLine("  customer error: " + result.errorTextCustomer);
        }
    }
}

using System;
using System.IO;
using Grammar;

namespace Examples
{
    /// <summary>std (Grammar.Transcriptor): normalise a sentence with a rules file, all rules on, then each rule off in turn.</summary>
    public static class StdExample
    {
        /// <summary>args: [rules file] [sentence]; with none, three sample rules and a sample sentence.</summary>
        public static void Run(string[] args)
        {
            var rules = args.Length > 0 ? args[0] : Path.GetTempFileName();
            if (args.Length == 0)
                File.WriteAllLines(rules, new[] { @"\bт\.е\." + "\tто есть", @"(\d+)%" + "\t$1 процентов", @"\bг\." + "\tгод|года" });
            var text = args.Length > 1 ? args[1] : "Рост 5%, т.е. больше, чем за 2010 г.";
            using (var transcriptor = new Transcriptor(new Transcriptor.Params { RulesFile = rules }))
            {
                Console.WriteLine("{0} rules; in:  {1}", transcriptor.RulesCount(), text);
                Console.WriteLine("all rules:      {0}", transcriptor.Transcribe(text));
                for (int id = 0; id < transcriptor.RulesCount(); id++)
                {
                    transcriptor.EnableRule((byte)id, false);
                    Console.WriteLine("without rule {0}: {1}", id, transcriptor.Transcribe(text));
                    transcriptor.EnableRule((byte)id, true);
                }
                transcriptor.EnableVariator(true);
                Console.WriteLine("variator on:    {0}", transcriptor.Transcribe(text));
            }
        }
    }
}

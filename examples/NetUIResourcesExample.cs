/*
 * Registers an override for one tag with AddReplace, then prints LoadString for each tag from the
 * command line, or for a default set that includes that tag and an unknown one.
 */
using System;
using NetUIResources;

namespace Examples
{
    /// <summary>NetUIResources: localized strings by tag, with an override.</summary>
    public static class NetUIResourcesExample
    {
        public static void Run(string[] args)
        {
            ResStringLoader.AddReplace("ExampleTag", "text set by AddReplace");
            var tags = args.Length > 0 ? args : new[] { "WarningCaption", "ModulesPlayer", "ExampleTag", "NoSuchTag" };
            foreach (var tag in tags)
                Console.WriteLine("{0} = {1}", tag, ResStringLoader.LoadString(tag));
        }
    }
}

using Intuit.Dalvevik.Ttd.Views.ArgumentParser;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    /// <summary>
    /// The launch data every test starts from, parsed the way the program's start parses it.
    /// </summary>
    internal static class TestLaunch
    {
        internal const string MachineCode = "0123456789ABCDEF0123456789ABCDEF-MACHINE";

        internal static string Arguments(string extra = "")
        {
            return ("TAX_YEAR 2023 PRODLANG EN PRODCOUNTRY CA PRODTYPE Retail Platform Windows MachineCode " + MachineCode
                + " SourceApplication HostApp License LIC-1 OfferingId offering-1 AppToken app-token-1 " + extra).Trim();
        }

        internal static void Parse(string extra = "")
        {
            CommandLineArgumentParser.GetInstance().Parse(Arguments(extra).Split(' '));
        }
    }
}

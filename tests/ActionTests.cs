using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using RentaRel.MKSSource.Example;
using Xunit;

namespace RentaRel.MKSSource.Tests
{
    // Each action run as the host runs it, through the example's host classes, against the si stand-in
    public class ActionTests
    {
        // The si stand-in, found from this file's place in the repository
        private static string SiPath([CallerFilePath] string ThisFile = "")
        {
            return Path.GetFullPath(Path.Combine(ThisFile, "..", "..", "stubs", "si"));
        }

        // Run an action in a new sandbox folder with Name=Value properties; "-o Name=Value" sets an option
        private static (bool Success, HostContext Context, string SandBox) Run(string ActionName, params string[] Settings)
        {
            PropertyBag Properties = new PropertyBag();
            PropertyBag Options = new PropertyBag();
            string SandBox = Directory.CreateTempSubdirectory().FullName;
            Options.Values["Path"] = SiPath();
            Options.Values["SandBoxPath"] = SandBox;
            foreach (string Setting in Settings)
            {
                PropertyBag Target = Setting.StartsWith("-o ") ? Options : Properties;
                string[] Parts = Setting.Substring(Target == Options ? 3 : 0).Split('=', 2);
                Target.Values[Parts[0]] = Parts[1];
            }

            HostContext Context = new HostContext(Properties, Options);
            return (ActionHost.Run(ActionHost.Create(ActionName), Context), Context, SandBox);
        }

        [Fact]
        public void CreateChangePackagePutsTheIdThatSiPrintedIntoTheVariable()
        {
            var (Success, Context, _) = Run("ActionCreateChangePackage", "Summary=Fix the build", "Description=Nightly", "IDVariable=CPID");

            Assert.True(Success);
            Assert.Equal("MKS Command: createcp --batch --description=Nightly --summary=\"Fix the build\"", Context.Messages[0]);
            string Id = Regex.Match(string.Join("\n", Context.Messages), "Created new change package (\\d+:1)").Groups[1].Value;
            Assert.NotEmpty(Id);
            Assert.Equal(Id, Context.Variables["CPID"]);
            Assert.Equal("MKS command execution successful", Context.Messages[^1]);
        }
    }
}

using System;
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
            // CallerFilePath fills ThisFile with this source file's path at compile time. The
            // first ".." steps from the file to its folder, the second to the repository root. For
            // example, repo/tests/ActionTests.cs resolves to repo/stubs/si.
            return Path.GetFullPath(Path.Combine(ThisFile, "..", "..", "stubs", "si"));
        }

        // Run an action in a new sandbox folder with Name=Value properties; "-o Name=Value" sets an option
        private static (bool Success, HostContext Context, string SandBox) Run(string ActionName, params string[] Settings)
        {
            PropertyBag Properties = new PropertyBag();
            PropertyBag Options = new PropertyBag();
            // Each call makes a new, empty temporary folder, so runs do not share a sandbox unless
            // a test passes one back through "-o SandBoxPath=".
            string SandBox = Directory.CreateTempSubdirectory().FullName;
            // These defaults are set before the settings are read, so a "-o Path=" or "-o
            // SandBoxPath=" setting replaces them. The connect validation case uses this to blank
            // the path.
            Options.Values["Path"] = SiPath();
            Options.Values["SandBoxPath"] = SandBox;
            foreach (string Setting in Settings)
            {
                PropertyBag Target = Setting.StartsWith("-o ") ? Options : Properties;
                // "-o " is three characters long, hence the Substring(3). Splitting at the first
                // '=' only keeps later '=' signs in the value, so
                // "ExtraCommandLineOptions=--cwd=/work" gives the value "--cwd=/work". Each
                // setting must contain an '=' for Parts[1] to exist.
                string[] Parts = Setting.Substring(Target == Options ? 3 : 0).Split('=', 2);
                Target.Values[Parts[0]] = Parts[1];
            }

            // The context copies the process environment when it is built, so variables set before
            // this line can be used in %NAME% expressions.
            HostContext Context = new HostContext(Properties, Options);
            return (ActionHost.Run(ActionHost.Create(ActionName), Context), Context, SandBox);
        }

        [Fact]
        public void CreateChangePackagePutsTheIdThatSiPrintedIntoTheVariable()
        {
            var (Success, Context, _) = Run("ActionCreateChangePackage", "Summary=Fix the build", "Description=Nightly", "IDVariable=CPID");

            Assert.True(Success);
            // Description comes before summary even though the settings list them the other way
            // round, so the action fixes the order. Only the summary is quoted, because only it
            // holds spaces.
            Assert.Equal("MKS Command: createcp --batch --description=Nightly --summary=\"Fix the build\"", Context.Messages[0]);
            string Id = Regex.Match(string.Join("\n", Context.Messages), "Created new change package (\\d+:1)").Groups[1].Value;
            Assert.NotEmpty(Id);
            Assert.Equal(Id, Context.Variables["CPID"]);
            Assert.Equal("MKS command execution successful", Context.Messages[^1]);
        }

        [Fact]
        public void CreateChangePackageWithoutIdVariableSetsNoVariable()
        {
            var (Success, Context, _) = Run("ActionCreateChangePackage", "Summary=Fix the build", "IssueID=42");

            Assert.True(Success);
            Assert.Equal("MKS Command: createcp --batch --summary=\"Fix the build\" --issueID=42", Context.Messages[0]);
            // Variables starts as a copy of the environment, so an equal count means the action
            // added no variable.
            Assert.Equal(Environment.GetEnvironmentVariables().Count, Context.Variables.Count);
        }

        // Each job's whole command line, and the branches of the server settings, the extra options and MKS 2006 / 2007
        [Theory]
        [InlineData("ActionAdd", "add --batch --author=Ann --description=\"New file\" --changePackageID=12:1 --closeCP --recurse --onExistingArchive=share \"My Docs/main.c\"",
            "File=My Docs/main.c", "ChangePackageID=12:1", "Author=Ann", "MKSDescription=New file", "CloseChangePackage=true", "Recursive=true", "OnArchiveExist=Share")]
        [InlineData("ActionAddLabel", "addlabel --batch --moveLabel --revision=1.2 --label=\"Release 1\" --noRecurse \"My Docs/main.c\"",
            "Label=Release 1", "Revision=1.2", "Member=My Docs/main.c", "AllowMoving=true")]
        [InlineData("ActionCheckIn", "ci --batch --description=Fixed --label=R1 --changePackageID=12:1 --noCloseCP --checkinUnchanged --noMoveLabel --Unlock --noRecurse \"My Docs/main.c\"",
            "Member=My Docs/main.c", "ChangePackageID=12:1", "MKSDescription=Fixed", "Label=R1", "AllowUnchanged=true", "Unlock=true")]
        [InlineData("ActionCheckOut", "co --batch --onLock=cancel --changePackageID=12:1 --overwriteChanged --lock --noRecurse \"My Docs/main.c\"",
            "Member=My Docs/main.c", "ChangePackageID=12:1", "LockBehaviour=cancel", "OverwriteChanges=true", "LockMembers=true")]
        [InlineData("ActionCheckpoint", "checkpoint --batch --author=Ann --description=\"Nightly build\" --label=N1 --Recurse --LabelMembers --state=Released",
            "MKSDescription=Nightly build", "Author=Ann", "Label=N1", "Recursive=true", "LabelMembers=true", "State=Released")]
        [InlineData("ActionCloseChangePackage", "closecp --batch --allowOrphanedDeferred --noReleaseLocks --removeWorkInProgress 12:1",
            "ChangePackageID=12:1", "AllowOrphans=true", "RemoveWorkInProgress=true")]
        [InlineData("ActionConnect", "connect --batch")]
        [InlineData("ActionDeleteLabel", "deletelabel --batch --label=R1 --recurse \"My Docs/main.c\"", "Label=R1", "Member=My Docs/main.c", "Recursive=true")]
        [InlineData("ActionDisconnect", "disconnect --batch --noConfirm")]
        [InlineData("ActionDrop", "drop --batch --changePackageID=12:1 --noCloseCP -f \"My Docs/main.c\"", "Member=My Docs/main.c", "ChangePackageID=12:1")]
        [InlineData("ActionGeneric", "lock --batch --noBranch main.c", "MKSCommand=lock", "MKSCommandArguments=--noBranch main.c")]
        [InlineData("ActionLock", "lock --batch --branch --noRecordAsWorkInProgress --changePackageID=12:1 main.c", "ChangePackageID=12:1", "Member=main.c", "CreateBranch=true")]
        [InlineData("ActionOpenChangePackage", "opencp --batch 12:1", "ChangePackageID=12:1")]
        [InlineData("ActionProjectAdd", "projectadd --batch --author=Ann --changePackageID=12:1 --closeCP --sourceFile=/src/main.c \"My Docs/main.c\"",
            "Member=My Docs/main.c", "SourceFile=/src/main.c", "ChangePackageID=12:1", "Author=Ann", "CloseChangePackage=true")]
        [InlineData("ActionProjectCheckIn", "projectci --batch --description=Fixed --label=R1 --changePackageID=12:1 --noCloseCP --differentNames --noBranch --sourceFile=/src/main.c \"My Docs/main.c\"",
            "Member=My Docs/main.c", "SourceFile=/src/main.c", "ChangePackageID=12:1", "MKSDescription=Fixed", "Label=R1", "AllowDifferentNames=true")]
        [InlineData("ActionResync", "resync --batch --includeDropped --noOverwriteChanged --overwriteUnchanged --noOverwriteIfPending --recurse main.c",
            "Member=main.c", "IncludeDroppedMembers=true", "OverwriteUnchanged=true", "Recursive=true")]
        [InlineData("ActionUnlock", "unlock --batch --breakLock main.c", "Member=main.c", "BreakLocks=true")]
        [InlineData("ActionUnlock", "unlock --batch --user=ann --hostname=mks --password=[ supressed ] --port=7001 --noBreakLock main.c",
            "Member=main.c", "UseGlobalSettings=true", "-o SpecifyServerSettings=true", "-o Username=ann", "-o Host=mks", "-o Password=secret", "-o Port=7001")]
        [InlineData("ActionUnlock", "unlock --batch --user=bob --hostname=mks2 --password=\"[ supressed ]\" --port=7002 --cwd=/work --noBreakLock main.c",
            "Member=%MKS_TEST_MEMBER%", "UseSpecifiedSettings=true", "Username=bob", "Host=mks2", "Password=top secret", "Port=7002", "ExtraCommandLineOptions=--cwd=/work")]
        [InlineData("ActionCheckOut", "co --batch --onLock=cancel --changePackageID=12:1 --noOverwriteChanged --noRecordAsWorkInProgress --noLock --noRecurse main.c",
            "Member=main.c", "ChangePackageID=12:1", "LockBehaviour=cancel", "-o UsingMKS2006=true")]
        [InlineData("ActionCheckOut", "co --batch --changePackageID=12:1 --noOverwriteChanged --recordAsWorkInProgress --noLock --noRecurse main.c",
            "Member=main.c", "ChangePackageID=12:1", "LockBehaviour=cancel", "MarkAsWorkInProgress=true", "-o UsingMKS2006=true", "-o UsingMKS2007=true")]
        [InlineData("ActionLock", "lock --batch --recordAsWorkInProgress --changePackageID=12:1 main.c",
            "ChangePackageID=12:1", "Member=main.c", "MarkAsWorkInProgress=true", "-o UsingMKS2007=true")]
        public void RunsTheSiCommand(string ActionName, string Expected, params string[] Settings)
        {
            // Set before Run builds the context, so "%MKS_TEST_MEMBER%" in the last unlock case
            // expands to main.c.
            Environment.SetEnvironmentVariable("MKS_TEST_MEMBER", "main.c");
            var (Success, Context, _) = Run(ActionName, Settings);

            // Checked before Success so that a failing case still shows which command line was
            // built. In the unlock cases the password appears masked, and it is quoted when the
            // real value has a space.
            Assert.Equal("MKS Command: " + Expected, Context.Messages[0]);
            Assert.True(Success);
        }

        [Fact]
        public void CreateSandboxMakesTheSandboxFolder()
        {
            // SandboxPath is a relative folder name containing a space, which is why it is quoted
            // on the command line.
            var (Success, Context, SandBox) = Run("ActionCreateSandbox", "ProjectName=/projects/build.pj", "SandboxPath=new sandbox", "Sparse=true");

            Assert.True(Success);
            Assert.Equal("MKS Command: createsandbox --batch --project=/projects/build.pj --noPopulate --sparse --noShared \"new sandbox\"", Context.Messages[0]);
            // The new folder is expected under the temporary folder that the SandBoxPath option
            // points to.
            Assert.True(Directory.Exists(Path.Combine(SandBox, "new sandbox")));
        }

        // Each action's required properties missing, and the options' checks: validation stops before si runs
        [Theory]
        [InlineData("ActionAdd", "File: A file to add must be specified; Change Package ID: No Change Package ID has been provided")]
        [InlineData("ActionAddLabel", "Label: A Label must be specified")]
        [InlineData("ActionCheckIn", "Member: A Member to check out needs to be specified; Change Package ID: No Change Package ID has been provided")]
        [InlineData("ActionCheckOut", "Member: A Member to check out needs to be specified; Change Package ID: No Change Package ID has been provided")]
        [InlineData("ActionCheckpoint", "Description: A Description must be specified")]
        [InlineData("ActionCloseChangePackage", "Change Package ID: A Change Package ID must be specified")]
        [InlineData("ActionCreateChangePackage", "Summary: A Change Package summary is mandatory")]
        [InlineData("ActionCreateSandbox", "Project Name: A project name is required; Sandbox Path: The location of the Sandbox is required")]
        [InlineData("ActionDeleteLabel", "Label: A Label must be specified")]
        [InlineData("ActionDrop", "Member: A Member to drop must be specified")]
        [InlineData("ActionGeneric", "MKS Command: A MKS Command must be specified")]
        [InlineData("ActionLock", "Change Package ID: A Change Package ID must be specified")]
        [InlineData("ActionOpenChangePackage", "Change Package ID: A Change Package ID must be specified")]
        [InlineData("ActionProjectAdd", "Member: A member must be specified; Source File: The source file must be specified; "
            + "Change Package ID: The change package ID must be specified")]
        [InlineData("ActionProjectCheckIn", "Member: A member must be specified; Source File: The source file must be specified; "
            + "Change Package ID: The change package ID must be specified; Description: A description for the new revision must be specified")]
        [InlineData("ActionConnect", "Path: The path to MKS Source has not been set; Host: A MKS server must be specified; Username: A Username must be specified; "
            + "Password: A Password must be specified; Port: A Port must be specified", "-o Path=", "-o SpecifyServerSettings=true")]
        public void ValidationStopsBeforeSiRuns(string ActionName, string Expected, params string[] Settings)
        {
            // Only the helper's two defaults are given, unless a case adds its own settings, so
            // every required property is empty.
            var (Success, Context, _) = Run(ActionName, Settings);

            // Run returns false as soon as OnValidate fails or any message was sent, so si never
            // starts and no "MKS Command" message appears.
            Assert.False(Success);
            // Each message is "property: text" from SendValidationErrorMessage. Joining them
            // compares the complete list in order, so an extra, missing or reordered message fails
            // the case.
            Assert.Equal(Expected, string.Join("; ", Context.Messages));
        }

        [Fact]
        public void ResyncWithFailIfUpdatedFailsOnlyWhenSiUpdatedAMember()
        {
            // In a fresh sandbox the action is expected to fail, reporting that members had to be
            // updated.
            var (Updated, Context, SandBox) = Run("ActionResync", "Member=main.c", "FailIfUpdated=true");
            Assert.False(Updated);
            Assert.Equal("Action failed as one or more members had to be updated", Context.Messages[^1]);

            // The second run reuses the first run's sandbox by overriding SandBoxPath. There
            // nothing is expected to need updating, so the same settings succeed.
            var (Unchanged, _, _) = Run("ActionResync", "Member=main.c", "FailIfUpdated=true", "-o SandBoxPath=" + SandBox);
            Assert.True(Unchanged);
        }

        [Fact]
        public void NonZeroExitFails()
        {
            var (Success, Context, _) = Run("ActionGeneric", "MKSCommand=viewproject");

            Assert.False(Success);
            // Messages[^1] is the last message, which OnFailure is expected to send with the exit
            // code.
            Assert.Equal("MKS command execution failed with return code: 1", Context.Messages[^1]);
        }
    }
}

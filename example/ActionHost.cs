// Stand-in for the build tool that loads the plug-in: builds an action's command line and runs it as the host does.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource.Example
{
    public class CommandLineBuilder : ICommandLineBuilder
    {
        private readonly List<string> Arguments = new List<string>();

        // Appends name=value, or the name or the value alone when the other is empty
        public void AddArgument(string Name, string Value, ArgQuoteType Quote)
        {
            if (Quote == ArgQuoteType.QuoteCmd && Value.Contains(" "))
            {
                Value = "\"" + Value + "\"";
            }

            Arguments.Add(Name == string.Empty ? Value : Value == string.Empty ? Name : Name + "=" + Value);
        }

        public string AsString()
        {
            return string.Join(" ", Arguments);
        }
    }

    public static class ActionHost
    {
        // Create the action of that name from the plug-in; null when there is none
        public static ICustomExecuteAction Create(string ActionName)
        {
            Type ActionType = typeof(BaseAction).Assembly.GetType("RentaRel.MKSSource." + ActionName);
            return ActionType == null || ActionType.IsAbstract ? null : (ICustomExecuteAction)Activator.CreateInstance(ActionType);
        }

        // Validate the action, run its program and answer whether it succeeded
        public static bool Run(ICustomExecuteAction Action, HostContext Context)
        {
            int MessagesBefore = Context.Messages.Count;
            if (!Action.OnValidate(Context) || Context.Messages.Count > MessagesBefore)
            {
                return false;
            }

            CommandLineBuilder CommandLine = new CommandLineBuilder();
            bool RedirectStdOut = false, RedirectStdErr = false, LiveCapture = false, HideWindow = false, WaitForCompletion = false;
            if (!Action.BeforeExecute(Context, CommandLine, ref RedirectStdOut, ref RedirectStdErr, ref LiveCapture, ref HideWindow, ref WaitForCompletion)
                || !Action.GetCommandLine(Context, CommandLine))
            {
                return false;
            }

            string StartDir = Action.GetStartDir(Context);
            using Process Program = new Process();
            Program.StartInfo = new ProcessStartInfo(Action.GetExecutablePath(Context), CommandLine.AsString())
            {
                WorkingDirectory = string.IsNullOrEmpty(StartDir) ? Directory.GetCurrentDirectory() : StartDir,
                RedirectStandardOutput = RedirectStdOut,
                RedirectStandardError = RedirectStdErr,
                CreateNoWindow = HideWindow
            };

            // Hand each line on as it comes, one at a time
            Program.OutputDataReceived += (Sender, Line) => { if (Line.Data != null) lock (Action) Action.OnStdOut(Context, Line.Data); };
            Program.ErrorDataReceived += (Sender, Line) => { if (Line.Data != null) lock (Action) Action.OnStdErr(Context, Line.Data); };
            Program.Start();
            if (RedirectStdOut)
            {
                Program.BeginOutputReadLine();
            }

            if (RedirectStdErr)
            {
                Program.BeginErrorReadLine();
            }

            Program.WaitForExit();
            int Result = Program.ExitCode;
            return Action.OnInterpretResult(Context, Result) ? Action.OnSuccess(Context, Result) : Action.OnFailure(Context, Result);
        }
    }
}

/*
 * Shared base for every MKS Source action: it implements the ICustomExecuteAction callbacks and
 * leaves each subclass to supply a command name, its arguments and its own validation. OnValidate
 * checks the global options and then defers to ValidateAction. BeforeExecute sets up hidden,
 * captured execution that is waited on, and clears failure state. GetCommandLine assembles the
 * command name, --batch, server settings, extra options and the subclass arguments, and logs the
 * result with the password masked. OnInterpretResult, OnSuccess and OnFailure turn the exit code
 * and FailAction into the outcome.
 */
using System;
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    // The base actioon class for MKS
    public abstract class BaseAction : ICustomExecuteAction
    {
        // Category for the options object
        private const string OptionsCategory = "Version Control Systems";

        // Name of the options object
        private const string OptionsName = "MKS Source";

        /// <summary>
        /// Subclass contract: ValidateAction reports missing fields and returns false to block the
        /// action, GetCommandName supplies the first token, and SetCommandArguments appends
        /// everything after the shared options.
        /// </summary>
        public abstract bool ValidateAction(ICustomActionValidateContext Context);

        public abstract string GetCommandName(ICustomActionExecuteContext Context);

        public abstract void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine);

        // Set standard response events.
        public bool BeforeExecute(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine, ref bool RedirectStdOut, ref bool RedirectStdErr, ref bool LiveCapture, ref bool HideWindow, ref bool WaitForCompletion)
        {
            // Failure state is cleared before each run so that an earlier run of this instance
            // cannot affect OnInterpretResult or OnFailure; the out flags request a hidden window,
            // redirected live-captured output and waiting for completion.
            FailAction = false;
            FailMessage = string.Empty;
            HideWindow = true;
            RedirectStdErr = true;
            RedirectStdOut = true;
            LiveCapture = true;
            WaitForCompletion = true;
            return true;
        }

        // Sets the command line
        public bool GetCommandLine(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            //// Must start by specifying a command
            CommandLine.AddArgument(GetCommandName(Context), string.Empty, ArgQuoteType.QuoteNever);

            //// Specify not to ask questions
            CommandLine.AddArgument("--batch", string.Empty, ArgQuoteType.QuoteNever);

            //// Go through each command line option in the options and expand the data where necessary
            string SupressedInformation = SetServerSettings(Context, CommandLine);

            //// Set any additional options
            string ExtraOptions = GetAndExpand(Context, "ExtraCommandLineOptions");
            // The extra text goes after the server settings and before the subclass arguments. It
            // is added unquoted so it can hold several options, and it is skipped when it expands
            // to empty.
            if (!string.IsNullOrEmpty(ExtraOptions))
            {
                CommandLine.AddArgument(string.Empty, ExtraOptions, ArgQuoteType.QuoteNever);
            }

            //// Set the specific arguments for this action
            SetCommandArguments(Context, CommandLine);

            string sCommand = CommandLine.AsString();

            // Remove sensative information
            if (!string.IsNullOrEmpty(SupressedInformation))
            {
                // Every occurrence of the password string in the rendered line is replaced; an
                // empty return from SetServerSettings skips masking.
                sCommand = sCommand.Replace(SupressedInformation, "[ supressed ]");
            }

            Context.SendLogMessage("MKS Command: " + sCommand, StatusType.StatusUserMessage);

            return true;
        }

        // Read the Host, Port, Password, User Information from either the options or the settings
        // Returns the password for sensitive information removal above
        private string SetServerSettings(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            // UseGlobalSettings is checked first and wins over UseSpecifiedSettings. If it is set
            // but the global options lack SpecifyServerSettings, no server options are written and
            // the action's own settings are not consulted.
            if (Context.Properties.get_PropertyAsBoolean("UseGlobalSettings"))
            {
                IOptionsObject opts = Context.GetOptionsObject(OptionsCategory, OptionsName);
                if (opts.Properties.get_PropertyAsBoolean("SpecifyServerSettings"))
                {
                    // The password is expanded once, and that same string is both written and
                    // returned, so the masking in GetCommandLine matches exactly what went onto
                    // the line.
                    string sPassword = Context.ExpandExpression(opts.Properties.get_PropertyAsString("Password"), true);
                    CommandLine.AddArgument("--user", Context.ExpandExpression(opts.Properties.get_PropertyAsString("Username"), true), ArgQuoteType.QuoteCmd);
                    CommandLine.AddArgument("--hostname", Context.ExpandExpression(opts.Properties.get_PropertyAsString("Host"), true), ArgQuoteType.QuoteCmd);
                    CommandLine.AddArgument("--password", sPassword, ArgQuoteType.QuoteCmd);
                    CommandLine.AddArgument("--port", Context.ExpandExpression(opts.Properties.get_PropertyAsString("Port"), true), ArgQuoteType.QuoteCmd);
                    return sPassword;
                }
            }
            else if (Context.Properties.get_PropertyAsBoolean("UseSpecifiedSettings"))
            {
                string sPassword = Context.ExpandExpression(Context.Properties.get_PropertyAsString("Password"), true);
                CommandLine.AddArgument("--user", Context.ExpandExpression(Context.Properties.get_PropertyAsString("Username"), true), ArgQuoteType.QuoteCmd);
                CommandLine.AddArgument("--hostname", Context.ExpandExpression(Context.Properties.get_PropertyAsString("Host"), true), ArgQuoteType.QuoteCmd);
                CommandLine.AddArgument("--password", sPassword, ArgQuoteType.QuoteCmd);
                CommandLine.AddArgument("--port", Context.ExpandExpression(Context.Properties.get_PropertyAsString("Port"), true), ArgQuoteType.QuoteCmd);
                return sPassword;
            }

            return string.Empty;
        }

        // Get the path to the MKS Executable
        public string GetExecutablePath(ICustomActionExecuteContext Context)
        {
            // The executable path comes only from the global options and is returned without
            // expression expansion.
            return Context.GetOptionsObject(OptionsCategory, OptionsName).Properties.get_PropertyAsString("Path");
        }

        // Get the directory that the command should be run from
        public string GetStartDir(ICustomActionExecuteContext Context)
        {
            // An action-level SandBoxPath takes priority and is expanded; otherwise the global
            // SandBoxPath is returned as stored, without expansion.
            if (!string.IsNullOrEmpty(Context.Properties.get_PropertyAsString("SandBoxPath")))
            {
                return Context.ExpandExpression(Context.Properties.get_PropertyAsString("SandBoxPath"), true);
            }

            return Context.GetOptionsObject(OptionsCategory, OptionsName).Properties.get_PropertyAsString("SandBoxPath");
        }

        // If the executable failed then return false as everything has already been logged
        public bool OnFailure(ICustomActionExecuteContext Context, int iRes)
        {
            // FailMessage is logged only when FailAction is set and the message is non-empty;
            // otherwise the exit code is logged, e.g. "...return code: 1". The method always
            // returns false.
            if (FailAction && !string.IsNullOrEmpty(FailMessage))
            {
                Context.SendLogMessage(FailMessage, StatusType.StatusUserMessage);
            }
            else
            {
                Context.SendLogMessage("MKS command execution failed with return code: " + iRes.ToString(), StatusType.StatusUserMessage);
            }

            return false;
        }

        // If the executable succeeded then check if the FailAction value was set (in StdOut
        public bool OnInterpretResult(ICustomActionExecuteContext Context, int iRes)
        {
            // An exit code of 0 is not enough on its own: with iRes 0 and FailAction true, the
            // result is still false.
            if (iRes == 0 && !FailAction)
            {
                return true;
            }

            return false;
        }

        public void OnStdErr(ICustomActionExecuteContext Context, string Data)
        {
            Context.SendLogMessage(Data, StatusType.StatusUserMessage);
            // Standard error text is logged and then passed to ReadStdOut, which is where
            // subclasses such as ActionCreateChangePackage parse output.
            ReadStdOut(Context, Data);
        }

        public void OnStdOut(ICustomActionExecuteContext Context, string Data)
        {
            // Standard output is only logged; it is not passed to ReadStdOut.
            Context.SendLogMessage(Data, StatusType.StatusUserMessage);
        }

        public bool OnSuccess(ICustomActionExecuteContext Context, int iRes)
        {
            Context.SendLogMessage("MKS command execution successful", StatusType.StatusSuccess);
            return true;
        }

        public bool OnValidate(ICustomActionValidateContext Context)
        {
            IOptionsObject opts = Context.GetOptionsObject(OptionsCategory, OptionsName);
            // These option checks only send messages and leave the return value unchanged; that
            // value comes entirely from ValidateAction.
            if (string.IsNullOrEmpty(opts.Properties.get_PropertyAsString("Path")))
            {
                Context.SendValidationErrorMessage("Path", "The path to MKS Source has not been set");
            }

            if (opts.Properties.get_PropertyAsBoolean("SpecifyServerSettings"))
            {
                if (string.IsNullOrEmpty(opts.Properties.get_PropertyAsString("Host")))
                {
                    Context.SendValidationErrorMessage("Host", "A MKS server must be specified");
                }

                if (string.IsNullOrEmpty(opts.Properties.get_PropertyAsString("Username")))
                {
                    Context.SendValidationErrorMessage("Username", "A Username must be specified");
                }

                if (string.IsNullOrEmpty(opts.Properties.get_PropertyAsString("Password")))
                {
                    Context.SendValidationErrorMessage("Password", "A Password must be specified");
                }

                if (string.IsNullOrEmpty(opts.Properties.get_PropertyAsString("Port")))
                {
                    Context.SendValidationErrorMessage("Port", "A Port must be specified");
                }
            }

            return ValidateAction(Context);
        }

        // Get a varaible and expand it
        protected string GetAndExpand(ICustomActionExecuteContext Context, string Name)
        {
            string sOut = string.Empty;
            // The property's raw text is expanded under its own name. sOut starts empty, so
            // callers receive an empty string unless the expansion writes a result into it.
            Context.TryExpandExpression(Name, Context.Properties.get_PropertyAsString(Name), false, ref sOut);
            return sOut;
        }

        // Add an item to the command line
        protected void AddToCommandLine(ICommandLineBuilder CommandLine, string Command, string CommandValue)
        {
            // Empty or null values are dropped so that optional properties leave no dangling
            // option name; non-empty values are written with command-style quoting.
            if (!string.IsNullOrEmpty(CommandValue))
            {
                CommandLine.AddArgument(Command, CommandValue, ArgQuoteType.QuoteCmd);
            }
        }

        // Add the recursion option to the command line
        protected void AddRecursion(ICommandLineBuilder CommandLine, bool Recurse)
        {
            // One of the two options is always written, so recursion is stated explicitly for
            // every action that uses this helper.
            if (Recurse)
            {
                CommandLine.AddArgument("--recurse", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noRecurse", string.Empty, ArgQuoteType.QuoteNever);
            }
        }

        // Representst the message to display if FailAction is true
        protected string FailMessage = string.Empty;

        // Represents if the action failed
        protected bool FailAction = false;

        // Parse the StdOut
        protected virtual void ReadStdOut(ICustomActionExecuteContext Context, string Data)
        {
        }

        // Check if we are using MKS 2006
        protected bool IsUsingMKS2006(ICustomActionExecuteContext Context)
        {
            // Reads the UsingMKS2006 flag from the global options; ActionCheckOut uses it to
            // decide whether the work-in-progress options are written.
            return Context.GetOptionsObject(OptionsCategory, OptionsName).Properties.get_PropertyAsBoolean("UsingMKS2006");
        }

        // Checks if we are using MKS 2007
        protected bool IsUsingMKS2007(ICustomActionExecuteContext context) {
            // Reads the UsingMKS2007 flag from the global options; ActionCheckOut leaves out
            // --onLock when it is set.
            return context.GetOptionsObject(OptionsCategory, OptionsName).Properties.get_PropertyAsBoolean("UsingMKS2007");
        }
    }
}

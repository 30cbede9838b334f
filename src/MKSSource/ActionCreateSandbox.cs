/*
 * Builds the "createsandbox" command. Validation requires both a project name and a sandbox path.
 * SetCommandArguments writes the project, explicit on/off flags for populating, sparse and shared
 * sandboxes, and then the sandbox path as the final argument.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionCreateSandbox : BaseAction
    {
        /// <summary>
        /// Both fields are checked before returning, so the user gets a message for each one that
        /// is missing.
        /// </summary>
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            bool bVal = true;
            if (string.IsNullOrEmpty(Context.Properties.get_PropertyAsString("ProjectName")))
            {
                Context.SendValidationErrorMessage("Project Name", "A project name is required");
                bVal = false;
            }

            if (string.IsNullOrEmpty(Context.Properties.get_PropertyAsString("SandboxPath")))
            {
                Context.SendValidationErrorMessage("Sandbox Path", "The location of the Sandbox is required");
                bVal = false;
            }

            return bVal;
        }

        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "createsandbox";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            // Set the project name
            AddToCommandLine(CommandLine, "--project", GetAndExpand(Context, "ProjectName"));

            // Set population
            if (Context.Properties.get_PropertyAsBoolean("Populate"))
            {
                // Populate, Sparse and Shared each write exactly one of their two options, so
                // every choice appears on the command line.
                CommandLine.AddArgument("--populate", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noPopulate", string.Empty, ArgQuoteType.QuoteNever);
            }

            //// Set sparse
            if (Context.Properties.get_PropertyAsBoolean("Sparse"))
            {
                CommandLine.AddArgument("--sparse", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noSparse", string.Empty, ArgQuoteType.QuoteNever);
            }

            ////Set shared sandbox information
            if (Context.Properties.get_PropertyAsBoolean("Shared"))
            {
                // After this flag, the sandbox path is added through AddToCommandLine with an
                // empty option name. It therefore becomes a quoted positional argument and is left
                // out if its expansion is empty.
                CommandLine.AddArgument("--shared", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noShared", string.Empty, ArgQuoteType.QuoteNever);
            }

            // Add the sandbox path
            AddToCommandLine(CommandLine, string.Empty, GetAndExpand(Context, "SandboxPath"));
        }
    }
}

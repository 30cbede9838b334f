/*
 * Builds the "checkpoint" command, which requires only a description; author, label and state are
 * added when they expand to non-empty values.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionCheckpoint : BaseAction
    {
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            bool bVal = true;
            // The property is read as MKSDescription, but the error names the "Description" field.
            if (string.IsNullOrEmpty(Context.Properties.get_PropertyAsString("MKSDescription")))
            {
                Context.SendValidationErrorMessage("Description", "A Description must be specified");
                bVal = false;
            }

            return bVal;
        }

        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "checkpoint";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            AddToCommandLine(CommandLine, "--author", GetAndExpand(Context, "Author"));
            AddToCommandLine(CommandLine, "--description", GetAndExpand(Context, "MKSDescription"));
            AddToCommandLine(CommandLine, "--label", GetAndExpand(Context, "Label"));

            // Recursion is written here as --Recurse, and only when true, instead of through
            // AddRecursion, so checkpoints never get a negative recursion flag.
            if (Context.Properties.get_PropertyAsBoolean("Recursive"))
            {
                CommandLine.AddArgument("--Recurse", string.Empty, ArgQuoteType.QuoteNever);
            }

            if (Context.Properties.get_PropertyAsBoolean("LabelMembers"))
            {
                CommandLine.AddArgument("--LabelMembers", string.Empty, ArgQuoteType.QuoteNever);
            }

            // State is written after the flags and is omitted entirely when empty.
            AddToCommandLine(CommandLine, "--state", GetAndExpand(Context, "State"));
        }
    }
}

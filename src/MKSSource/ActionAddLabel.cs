/*
 * Builds the "addlabel" command, which attaches a label to a member at an optional revision;
 * validation asks only for a label.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionAddLabel : BaseAction
    {
        /// <summary>
        /// IsNullOrEmpty means a null label is refused as well as an empty one.
        /// </summary>
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            bool bVal = true;
            if (string.IsNullOrEmpty(Context.Properties.get_PropertyAsString("Label")))
            {
                Context.SendValidationErrorMessage("Label", "A Label must be specified");
                bVal = false;
            }

            return bVal;
        }

        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "addlabel";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            if (Context.Properties.get_PropertyAsBoolean("AllowMoving"))
            {
                CommandLine.AddArgument("--moveLabel", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noMoveLabel", string.Empty, ArgQuoteType.QuoteNever);
            }

            // Revision is optional: AddToCommandLine leaves it out when it expands to empty,
            // whereas the member below is always appended as the last, quoted positional argument.
            AddToCommandLine(CommandLine, "--revision", GetAndExpand(Context, "Revision"));
            AddToCommandLine(CommandLine, "--label", GetAndExpand(Context, "Label"));
            AddRecursion(CommandLine, Context.Properties.get_PropertyAsBoolean("Recursive"));
            CommandLine.AddArgument(string.Empty, GetAndExpand(Context, "Member"), ArgQuoteType.QuoteCmd);
        }
    }
}

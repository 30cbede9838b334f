/*
 * Builds the "deletelabel" command from the label, which validation requires, a recursion flag
 * from AddRecursion, and the member as the final quoted argument.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionDeleteLabel : BaseAction
    {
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
            return "deletelabel";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            AddToCommandLine(CommandLine, "--label", GetAndExpand(Context, "Label"));
            AddRecursion(CommandLine, Context.Properties.get_PropertyAsBoolean("Recursive"));
            // The member is not validated, so it is appended even when it expands to an empty
            // string.
            CommandLine.AddArgument(string.Empty, GetAndExpand(Context, "Member"), ArgQuoteType.QuoteCmd);
        }
    }
}

/*
 * Builds the "drop" command for a member, which validation requires, with an optional change
 * package ID and an explicit choice about closing the package.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionDrop : BaseAction
    {
        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "drop";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            // Set the ChangePackageID
            AddToCommandLine(CommandLine, "--changePackageID", GetAndExpand(Context, "ChangePackageID"));

            // Close the change package ?
            if (Context.Properties.get_PropertyAsBoolean("CloseChangePackage"))
            {
                // Exactly one of the close options is written; the -f option after this block is
                // sent unconditionally, and the member follows it as the last argument.
                CommandLine.AddArgument("--closeCP", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noCloseCP", string.Empty, ArgQuoteType.QuoteNever);
            }

            // Force
            CommandLine.AddArgument("-f", string.Empty, ArgQuoteType.QuoteNever);

            // Add the file to the command line
            CommandLine.AddArgument(string.Empty, GetAndExpand(Context, "Member"), ArgQuoteType.QuoteCmd);
        }

        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            bool bVal = true;
            // A missing member stops the action at validation; the change package ID is optional
            // here, unlike for add and check-in.
            if (string.IsNullOrEmpty(Context.Properties.get_PropertyAsString("Member")))
            {
                Context.SendValidationErrorMessage("Member", "A Member to drop must be specified");
                bVal = false;
            }

            return bVal;
        }
    }
}

/*
 * Builds the "ci" check-in command for a member under a change package. ValidateAction requires a
 * member and a change package ID. SetCommandArguments then writes the optional author, description
 * and label and the change package ID. It adds on/off pairs for closing the package, checking in
 * unchanged members and moving labels, an unlock flag only when asked for, and the recursion flag,
 * with the member last.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionCheckIn : BaseAction
    {
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            bool bVal = true;
            // Both checks always run, so the user sees every missing field at once; either failure
            // makes the result false.
            if (string.IsNullOrEmpty(Context.Properties.get_PropertyAsString("Member")))
            {
                Context.SendValidationErrorMessage("Member", "A Member to check out needs to be specified");
                bVal = false;
            }

            if (Context.Properties.get_PropertyAsString("ChangePackageID") == string.Empty)
            {
                Context.SendValidationErrorMessage("Change Package ID", "No Change Package ID has been provided");
                bVal = false;
            }

            return bVal;
        }

        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "ci";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            // Set the author and description options
            AddToCommandLine(CommandLine, "--author", GetAndExpand(Context, "Author"));
            AddToCommandLine(CommandLine, "--description", GetAndExpand(Context, "MKSDescription"));
            // Label is optional here; AddToCommandLine skips it when its expansion is empty, so no
            // bare --label is written.
            AddToCommandLine(CommandLine, "--label", GetAndExpand(Context, "Label"));

            // Set the ChangePackageID
            AddToCommandLine(CommandLine, "--changePackageID", GetAndExpand(Context, "ChangePackageID"));

            // Close the change package ?
            if (Context.Properties.get_PropertyAsBoolean("CloseChangePackage"))
            {
                CommandLine.AddArgument("--closeCP", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noCloseCP", string.Empty, ArgQuoteType.QuoteNever);
            }

            //// Allow unchanged
            if (Context.Properties.get_PropertyAsBoolean("AllowUnchanged"))
            {
                // AllowUnchanged decides whether members with no changes are still checked in; one
                // of the two options is always written.
                CommandLine.AddArgument("--checkinUnchanged", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noCheckinUnchanged", string.Empty, ArgQuoteType.QuoteNever);
            }

            //// Move the labels
            if (Context.Properties.get_PropertyAsBoolean("MoveLabels"))
            {
                CommandLine.AddArgument("--moveLabel", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noMoveLabel", string.Empty, ArgQuoteType.QuoteNever);
            }

            //// Unlock after checkin
            if (Context.Properties.get_PropertyAsBoolean("Unlock"))
            {
                // Unlock has no negative form: when the property is false nothing is added.
                CommandLine.AddArgument("--Unlock", string.Empty, ArgQuoteType.QuoteNever);
            }

            //// Add recursion
            AddRecursion(CommandLine, Context.Properties.get_PropertyAsBoolean("Recursive"));

            // Add the file to the command line
            CommandLine.AddArgument(string.Empty, GetAndExpand(Context, "Member"), ArgQuoteType.QuoteCmd);
        }
    }
}

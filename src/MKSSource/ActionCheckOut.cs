/*
 * Builds the "co" check-out command. Which options it writes depends on two global MKS Source
 * flags that BaseAction reads. The lock-behaviour option is left out when the 2007 flag is set,
 * and the work-in-progress options appear only when the 2006 flag is set. Overwrite, lock and
 * recursion are always written as explicit on/off pairs, and the member comes last.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionCheckOut : BaseAction
    {
        /// <summary>
        /// Reports each missing field separately and returns false if either the member or the
        /// change package ID is missing.
        /// </summary>
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            bool bVal = true;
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

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            //// How to handle locked members
            if (!IsUsingMKS2007(Context))
            {
                // This is written only when the 2007 flag is off, and even then AddToCommandLine
                // drops it when LockBehaviour expands to empty.
                AddToCommandLine(CommandLine, "--onLock", GetAndExpand(Context, "LockBehaviour"));
            }

            // Set the ChangePackageID
            AddToCommandLine(CommandLine, "--changePackageID", GetAndExpand(Context, "ChangePackageID"));

            // Overwrite
            if (Context.Properties.get_PropertyAsBoolean("OverwriteChanges"))
            {
                CommandLine.AddArgument("--overwriteChanged", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noOverwriteChanged", string.Empty, ArgQuoteType.QuoteNever);
            }

            // Set WIP
            if (IsUsingMKS2006(Context))
            {
                // Both the 2006 flag and MarkAsWorkInProgress must be true to get
                // --recordAsWorkInProgress; with the 2006 flag off, neither work-in-progress
                // option is written.
                if (Context.Properties.get_PropertyAsBoolean("MarkAsWorkInProgress"))
                {
                    CommandLine.AddArgument("--recordAsWorkInProgress", string.Empty, ArgQuoteType.QuoteNever);
                }
                else
                {
                    CommandLine.AddArgument("--noRecordAsWorkInProgress", string.Empty, ArgQuoteType.QuoteNever);
                }
            }

            // Set the lock
            if (Context.Properties.get_PropertyAsBoolean("LockMembers"))
            {
                CommandLine.AddArgument("--lock", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noLock", string.Empty, ArgQuoteType.QuoteNever);
            }

            //// Add recursion
            AddRecursion(CommandLine, Context.Properties.get_PropertyAsBoolean("Recursive"));

            // Add the file to the command line
            CommandLine.AddArgument(string.Empty, GetAndExpand(Context, "Member"), ArgQuoteType.QuoteCmd);
        }

        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "co";
        }
    }
}

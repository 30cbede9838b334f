/*
 * Builds the "closecp" command for one change package. Every option is written as an explicit
 * on/off pair, covering orphaned deferred operations, outstanding locks and work in progress. The
 * change package ID is appended last as an unquoted positional argument, and validation requires
 * only that ID.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionCloseChangePackage : BaseAction
    {
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            bool bVal = true;
            // IsNullOrEmpty means a missing property and an empty one are both rejected.
            if (string.IsNullOrEmpty(Context.Properties.get_PropertyAsString("ChangePackageID")))
            {
                Context.SendValidationErrorMessage("Change Package ID", "A Change Package ID must be specified");
                bVal = false;
            }

            return bVal;
        }

        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "closecp";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            // Allow orhans
            if (Context.Properties.get_PropertyAsBoolean("AllowOrphans"))
            {
                CommandLine.AddArgument("--allowOrphanedDeferred", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noAllowOrphanedDeferred", string.Empty, ArgQuoteType.QuoteNever);
            }

            // Release locks
            if (Context.Properties.get_PropertyAsBoolean("ReleaseOutstandingLocks"))
            {
                CommandLine.AddArgument("--releaseLocks", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noReleaseLocks", string.Empty, ArgQuoteType.QuoteNever);
            }

            // Remove WIP
            if (Context.Properties.get_PropertyAsBoolean("RemoveWorkInProgress"))
            {
                // Like the two pairs above, this always writes exactly one of the two options, so
                // the choice never depends on a default.
                CommandLine.AddArgument("--removeWorkInProgress", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noRemoveWorkInProgress", string.Empty, ArgQuoteType.QuoteNever);
            }

            // Add the CP ID
            CommandLine.AddArgument(string.Empty, GetAndExpand(Context, "ChangePackageID"), ArgQuoteType.QuoteNever);
        }
    }
}

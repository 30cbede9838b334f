/*
 * Builds the resync command line from four boolean flag pairs, a recursion setting and the member.
 * It also inspects the command's standard output so the action can be failed when members were
 * updated. ValidateAction accepts any properties. ReadStdOut sets the inherited FailAction and
 * FailMessage when FailIfUpdated is on and the output reports a checkout.
 */
using System.Text.RegularExpressions;
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionResync : BaseAction
    {
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            // nothing to validate
            return true;
        }

        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "resync";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            // Each boolean property writes exactly one flag of its pair, so a false value produces
            // the explicit no- form.
            if (Context.Properties.get_PropertyAsBoolean("IncludeDroppedMembers"))
                CommandLine.AddArgument("--includeDropped", string.Empty, ArgQuoteType.QuoteNever);
            else
                CommandLine.AddArgument("--noIncludeDropped", string.Empty, ArgQuoteType.QuoteNever);

            if (Context.Properties.get_PropertyAsBoolean("OverwriteChanged"))
                CommandLine.AddArgument("--overwriteChanged", string.Empty, ArgQuoteType.QuoteNever);
            else
                CommandLine.AddArgument("--noOverwriteChanged", string.Empty, ArgQuoteType.QuoteNever);

            if (Context.Properties.get_PropertyAsBoolean("OverwriteUnchanged"))
                CommandLine.AddArgument("--overwriteUnchanged", string.Empty, ArgQuoteType.QuoteNever);
            else
                CommandLine.AddArgument("--noOverwriteUnchanged", string.Empty, ArgQuoteType.QuoteNever);

            if (Context.Properties.get_PropertyAsBoolean("OverwritePending"))
                CommandLine.AddArgument("--overwriteIfPending", string.Empty, ArgQuoteType.QuoteNever);
            else
                CommandLine.AddArgument("--noOverwriteIfPending", string.Empty, ArgQuoteType.QuoteNever);

            AddRecursion(CommandLine, Context.Properties.get_PropertyAsBoolean("Recursive"));

            // Member is not validated, so this value may be empty.
            AddToCommandLine(CommandLine, string.Empty, GetAndExpand(Context, "Member"));
        }

        protected override void ReadStdOut(ICustomActionExecuteContext Context, string Data)
        {
            // fail when a member was updated and the action is set to fail on updates
            if ((Context.Properties.get_PropertyAsBoolean("FailIfUpdated")) &&
               (Regex.IsMatch(Data, ".*: checked out", RegexOptions.IgnoreCase)))
            {
                // Nothing here clears FailAction, so after one matching chunk the action stays
                // failed for the rest of the output.
                FailAction = true;
                FailMessage = "Action failed as one or more members had to be updated";
            }
        }
     }
}

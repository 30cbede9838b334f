/*
 * Builds the lock command line for a member within a change package. ValidateAction reports an
 * empty ChangePackageID, GetCommandName supplies the command word, and SetCommandArguments writes
 * the branch and work-in-progress flags before the change package and member values.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionLock : BaseAction
    {
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            // Validation checks the property text as stored, not the value GetAndExpand later
            // returns for the command line.
            bool Result = true;
            // check change package ID is not null
            if (string.IsNullOrEmpty(Context.Properties.get_PropertyAsString("ChangePackageID")))
            {
                Context.SendValidationErrorMessage("Change Package ID", "A Change Package ID must be specified");
                Result = false;
            }
            return Result;
        }

        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "lock";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            // MKS2007 dont support this option
            if (!IsUsingMKS2007(Context))
            {
                // Each boolean writes one flag of an on/off pair, so one of the two is always
                // passed whether the property is true or false.
                if (Context.Properties.get_PropertyAsBoolean("CreateBranch"))
                    CommandLine.AddArgument("--branch", string.Empty, ArgQuoteType.QuoteNever);
                else
                    CommandLine.AddArgument("--noBranch", string.Empty, ArgQuoteType.QuoteNever);
            }
            if (Context.Properties.get_PropertyAsBoolean("MarkAsWorkInProgress"))
                CommandLine.AddArgument("--recordAsWorkInProgress", string.Empty, ArgQuoteType.QuoteNever);
            else
                CommandLine.AddArgument("--noRecordAsWorkInProgress", string.Empty, ArgQuoteType.QuoteNever);

            // The member goes last, after every option, and is given an empty option name.
            AddToCommandLine(CommandLine, "--changePackageID", GetAndExpand(Context, "ChangePackageID"));
            AddToCommandLine(CommandLine, string.Empty, GetAndExpand(Context, "Member"));
        }
    }
}

/*
 * Builds the opencp command line, whose only argument is the ChangePackageID value; ValidateAction
 * reports an empty ID.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionOpenChangePackage : BaseAction
    {
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            // This checks the property as stored, not the result of GetAndExpand that is written
            // to the command line.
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
            return "opencp";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            // The ID is written as a bare positional value with QuoteNever, while members in the
            // project add and check-in actions use QuoteCmd.
            CommandLine.AddArgument(string.Empty, GetAndExpand(Context, "ChangePackageID"), ArgQuoteType.QuoteNever);
        }
    }
}

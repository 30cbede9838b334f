/*
 * Runs whatever MKS command the MKSCommand property names, passing the MKSCommandArguments text
 * through unquoted so that one property can carry several arguments.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionGeneric : BaseAction
    {
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            bool bVal = true;
            if (string.IsNullOrEmpty(Context.Properties.get_PropertyAsString("MKSCommand")))
            {
                Context.SendValidationErrorMessage("MKS Command", "A MKS Command must be specified");
                bVal = false;
            }

            return bVal;
        }

        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            // The command name is expanded too, so it may come from a variable; BaseAction writes
            // it first on the command line.
            return GetAndExpand(Context, "MKSCommand");
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            CommandLine.AddArgument(string.Empty, GetAndExpand(Context, "MKSCommandArguments"), ArgQuoteType.QuoteNever);
        }
    }
}

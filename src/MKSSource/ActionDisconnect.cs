/*
 * Runs the "disconnect" command; its own validation always passes, and --noConfirm is sent
 * alongside the --batch option that BaseAction adds to every command.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionDisconnect : BaseAction
    {
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            return true;
        }

        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "disconnect";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            CommandLine.AddArgument("--noConfirm", string.Empty, ArgQuoteType.QuoteNever);
        }
    }
}

/*
 * Runs the "connect" command with no action-specific arguments; this action's own validation
 * always passes, leaving only the shared checks in BaseAction.OnValidate.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionConnect : BaseAction
    {
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            return true;
        }

        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "connect";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
        }
    }
}

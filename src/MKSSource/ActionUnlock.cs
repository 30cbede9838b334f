/*
 * Builds the unlock command line: BreakLocks chooses --breakLock or --noBreakLock, and the member
 * value follows.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionUnlock : BaseAction
    {
        /// <summary>
        /// No property is required, so an empty Member still reaches AddToCommandLine with an empty
        /// option name.
        /// </summary>
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            // nothing to validate
            return true;
        }

        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "unlock";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            // One flag of the pair is always written, whether BreakLocks is true or false.
            if (Context.Properties.get_PropertyAsBoolean("BreakLocks"))
                CommandLine.AddArgument("--breakLock", string.Empty, ArgQuoteType.QuoteNever);
            else
                CommandLine.AddArgument("--noBreakLock", string.Empty, ArgQuoteType.QuoteNever);

            AddToCommandLine(CommandLine, string.Empty, GetAndExpand(Context, "Member"));
        }
    }
}

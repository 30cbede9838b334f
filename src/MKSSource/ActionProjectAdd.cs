/*
 * Builds the projectadd command line from the Member, SourceFile and ChangePackageID properties
 * plus optional Author and MKSDescription values. ValidateAction requires the three named
 * properties. SetCommandArguments writes author, description, change package, the close flag and
 * the source file before the member, which is always the final positional argument.
 */
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionProjectAdd : BaseAction
    {
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            // Result is only ever set to false, so every check runs and all missing fields are
            // reported together rather than stopping at the first.
            bool Result = true;
            // check member is not null
            if (string.IsNullOrEmpty(Context.Properties.get_PropertyAsString("Member")))
            {
                Context.SendValidationErrorMessage("Member", "A member must be specified");
                Result = false;
            }

            if (string.IsNullOrEmpty(Context.Properties.get_PropertyAsString("SourceFile")))
            {
                Context.SendValidationErrorMessage("Source File", "The source file must be specified");
                Result = false;
            }

            // check change package ID is not null
            if (string.IsNullOrEmpty(Context.Properties.get_PropertyAsString("ChangePackageID")))
            {
                Context.SendValidationErrorMessage("Change Package ID", "The change package ID must be specified");
                Result = false;
            }
            return Result;
        }

        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "projectadd";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            AddToCommandLine(CommandLine, "--author", GetAndExpand(Context, "Author"));
            AddToCommandLine(CommandLine, "--description", GetAndExpand(Context, "MKSDescription"));

            AddToCommandLine(CommandLine, "--changePackageID", GetAndExpand(Context, "ChangePackageID"));
            // CloseChangePackage picks --closeCP or --noCloseCP, so exactly one of the pair is
            // written on every run.
            if (Context.Properties.get_PropertyAsBoolean("CloseChangePackage"))
                CommandLine.AddArgument("--closeCP", string.Empty, ArgQuoteType.QuoteNever);
            else
                CommandLine.AddArgument("--noCloseCP", string.Empty, ArgQuoteType.QuoteNever);

            AddToCommandLine(CommandLine, "--sourceFile", GetAndExpand(Context, "SourceFile"));
            // Member is added directly with QuoteCmd instead of through AddToCommandLine, and it
            // comes after all the options.
            CommandLine.AddArgument(string.Empty, GetAndExpand(Context, "Member"), ArgQuoteType.QuoteCmd);
        }
    }
}

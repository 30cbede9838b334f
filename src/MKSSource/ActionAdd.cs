/*
 * Builds the arguments for the MKS "add" command. BaseAction.GetCommandLine writes the command
 * name, --batch, the server and extra options, and then calls SetCommandArguments here. That
 * method appends author, description, change package, close and recursion flags and the archive
 * option, with the file always last. ValidateAction refuses the action when the file or the change
 * package ID is empty.
 */
using System;
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionAdd : BaseAction
    {
        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "add";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            // Set the author and description options
            AddToCommandLine(CommandLine, "--author", GetAndExpand(Context, "Author"));
            AddToCommandLine(CommandLine, "--description", GetAndExpand(Context, "MKSDescription"));

            // Set the ChangePackageID
            AddToCommandLine(CommandLine, "--changePackageID", GetAndExpand(Context, "ChangePackageID"));

            // Close the change package ?
            if (Context.Properties.get_PropertyAsBoolean("CloseChangePackage"))
            {
                // Exactly one of the two close options is always written, so the choice is stated
                // explicitly on the command line.
                CommandLine.AddArgument("--closeCP", string.Empty, ArgQuoteType.QuoteNever);
            }
            else
            {
                CommandLine.AddArgument("--noCloseCP", string.Empty, ArgQuoteType.QuoteNever);
            }

            //// Add recursion
            AddRecursion(CommandLine, Context.Properties.get_PropertyAsBoolean("Recursive"));

            // Set how we overwrite
            string sOverwrite = GetAndExpand(Context, "OnArchiveExist").ToLower();
            // The value is lower-cased first, so "DontSet" also matches and no --onExistingArchive
            // is written; any other value, e.g. "Overwrite", is passed on as "overwrite".
            if (sOverwrite != "dontset")
            {
                AddToCommandLine(CommandLine, "--onExistingArchive", sOverwrite);
            }

            // Add the file to the command line
            CommandLine.AddArgument(string.Empty, GetAndExpand(Context, "File"), ArgQuoteType.QuoteCmd);
        }

        /// <summary>
        /// Both checks run even when the first fails, so each missing field gets its own message;
        /// the result is true only when both are set.
        /// </summary>
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            bool bVal = true;
            if (Context.Properties.get_PropertyAsString("File") == string.Empty)
            {
                Context.SendValidationErrorMessage("File", "A file to add must be specified");
                bVal = false;
            }

            if (Context.Properties.get_PropertyAsString("ChangePackageID") == string.Empty)
            {
                Context.SendValidationErrorMessage("Change Package ID", "No Change Package ID has been provided");
                bVal = false;
            }

            return bVal;
        }
    }
}

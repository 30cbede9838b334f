/*
 * Builds the "createcp" command from a summary, which validation requires, plus an optional
 * description and issue ID. While the command runs, BaseAction forwards each chunk of standard
 * error to the ReadStdOut override here. That override pulls the new change package ID out of the
 * text and stores it in the variable named by IDVariable.
 */
using System.Text.RegularExpressions;
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource
{
    public class ActionCreateChangePackage : BaseAction
    {
        public override bool ValidateAction(ICustomActionValidateContext Context)
        {
            // The summary is the only mandatory argument
            bool bVal = true;
            if (string.IsNullOrEmpty(Context.Properties.get_PropertyAsString("Summary")))
            {
                Context.SendValidationErrorMessage("Summary", "A Change Package summary is mandatory");
                bVal = false;
            }

            return bVal;
        }

        public override string GetCommandName(ICustomActionExecuteContext Context)
        {
            return "createcp";
        }

        public override void SetCommandArguments(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine)
        {
            // Add the summary and description (if they exist0
            AddToCommandLine(CommandLine, "--description", GetAndExpand(Context, "Description"));
            AddToCommandLine(CommandLine, "--summary", GetAndExpand(Context, "Summary"));
            AddToCommandLine(CommandLine, "--issueID", GetAndExpand(Context, "IssueID"));
        }

        // Read the CP number if this command is called
        protected override void ReadStdOut(ICustomActionExecuteContext Context, string Data)
        {
            string IDVariable = Context.Properties.get_PropertyAsString("IDVariable");

            // If the we are not interested in the ID then just return
            if (string.IsNullOrEmpty(IDVariable) || string.IsNullOrEmpty(Data))
            {
                return;
            }

            try
            {
                // display "Created new change package 266:27"
                Regex re = new Regex("Created new change package\\s(?<ID>\\d*:\\d*)");
                // For a chunk reading "Created new change package 12:3", ID becomes "12:3"; a
                // chunk without that phrase yields an empty group value, so nothing is stored.
                string ID = re.Match(Data).Groups["ID"].Value;
                if (!string.IsNullOrEmpty(ID))
                {
                    Context.SetVariable(IDVariable, ID);
                    Context.SendLogMessage(string.Format("Put Change Package ID: [{0}] into Variable: [{1}]", ID, IDVariable), StatusType.StatusUserMessage);
                }
            }
            catch
            {
                // Any exception from matching or from setting the variable is only logged; the
                // action is not failed by it.
                Context.SendLogMessage("Error parsing output, could not find ID", StatusType.StatusUserMessage);
            }
        }
    }
}

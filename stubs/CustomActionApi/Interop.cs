// Stand-in for the build tool's API (RentaRel.CustomActionApi), written from its callers in src/:
// the interfaces and enums that the host hands to a custom action, and no behaviour.
namespace RentaRel.CustomActionApi.Interop
{
    // How a command-line argument's value is quoted
    public enum ArgQuoteType
    {
        QuoteNever,
        QuoteCmd
    }

    // The kind of a log message
    public enum StatusType
    {
        StatusUserMessage,
        StatusSuccess
    }

    // The properties of an action or of an options object, read by name
    public interface ICustomActionProperties
    {
        string get_PropertyAsString(string Name);

        bool get_PropertyAsBoolean(string Name);
    }

    // An options object, set once for all the actions of a kind
    public interface IOptionsObject
    {
        ICustomActionProperties Properties { get; }
    }

    // Builds the command line that the host runs
    public interface ICommandLineBuilder
    {
        void AddArgument(string Name, string Value, ArgQuoteType Quote);

        string AsString();
    }

    // What the host hands to an action while it validates it
    public interface ICustomActionValidateContext
    {
        ICustomActionProperties Properties { get; }

        IOptionsObject GetOptionsObject(string Category, string Name);

        void SendValidationErrorMessage(string PropertyName, string Message);
    }

    // What the host hands to an action while it runs it
    public interface ICustomActionExecuteContext
    {
        ICustomActionProperties Properties { get; }

        IOptionsObject GetOptionsObject(string Category, string Name);

        string ExpandExpression(string Expression, bool ReportErrors);

        bool TryExpandExpression(string Name, string Expression, bool ReportErrors, ref string Result);

        void SendLogMessage(string Message, StatusType Status);

        void SetVariable(string Name, string Value);
    }

    // An action that runs a program: the host calls these in turn
    public interface ICustomExecuteAction
    {
        bool OnValidate(ICustomActionValidateContext Context);

        bool BeforeExecute(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine, ref bool RedirectStdOut, ref bool RedirectStdErr, ref bool LiveCapture, ref bool HideWindow, ref bool WaitForCompletion);

        bool GetCommandLine(ICustomActionExecuteContext Context, ICommandLineBuilder CommandLine);

        string GetExecutablePath(ICustomActionExecuteContext Context);

        string GetStartDir(ICustomActionExecuteContext Context);

        void OnStdOut(ICustomActionExecuteContext Context, string Data);

        void OnStdErr(ICustomActionExecuteContext Context, string Data);

        bool OnInterpretResult(ICustomActionExecuteContext Context, int iRes);

        bool OnSuccess(ICustomActionExecuteContext Context, int iRes);

        bool OnFailure(ICustomActionExecuteContext Context, int iRes);
    }
}

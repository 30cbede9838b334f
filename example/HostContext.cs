// Stand-in for the build tool that loads the plug-in: what the host hands to an action while it validates and runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using RentaRel.CustomActionApi.Interop;

namespace RentaRel.MKSSource.Example
{
    // Named properties; what is not given reads as "" or false
    public class PropertyBag : ICustomActionProperties, IOptionsObject
    {
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public ICustomActionProperties Properties
        {
            get { return this; }
        }

        public string get_PropertyAsString(string Name)
        {
            return Values.TryGetValue(Name, out string Value) ? Value : string.Empty;
        }

        public bool get_PropertyAsBoolean(string Name)
        {
            return bool.TryParse(get_PropertyAsString(Name), out bool Value) && Value;
        }
    }

    public class HostContext : ICustomActionValidateContext, ICustomActionExecuteContext
    {
        private readonly PropertyBag Options;

        // The host's variables, which start as the process's environment
        public readonly Dictionary<string, string> Variables = new Dictionary<string, string>();

        // Every message that was sent, in order
        public readonly List<string> Messages = new List<string>();

        public HostContext(PropertyBag Properties, PropertyBag Options)
        {
            this.Properties = Properties;
            this.Options = Options;
            foreach (DictionaryEntry Entry in Environment.GetEnvironmentVariables())
            {
                Variables[(string)Entry.Key] = (string)Entry.Value;
            }
        }

        public ICustomActionProperties Properties { get; }

        // The host has one options object: "Version Control Systems" / "MKS Source"
        public IOptionsObject GetOptionsObject(string Category, string Name)
        {
            return Options;
        }

        public void SendValidationErrorMessage(string PropertyName, string Message)
        {
            Print(PropertyName + ": " + Message);
        }

        // Replace %NAME% with the variable NAME
        public string ExpandExpression(string Expression, bool ReportErrors)
        {
            return Regex.Replace(Expression, "%([^%]+)%", Match => Variables.TryGetValue(Match.Groups[1].Value, out string Value) ? Value : Match.Value);
        }

        public bool TryExpandExpression(string Name, string Expression, bool ReportErrors, ref string Result)
        {
            Result = ExpandExpression(Expression, ReportErrors);
            return true;
        }

        public void SendLogMessage(string Message, StatusType Status)
        {
            Print(Message);
        }

        public void SetVariable(string Name, string Value)
        {
            Variables[Name] = Value;
            Print(Name + "=" + Value);
        }

        private void Print(string Message)
        {
            lock (Messages)
            {
                Messages.Add(Message);
                Console.WriteLine(Message);
            }
        }
    }
}

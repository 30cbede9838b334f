// Stand-in for the build tool that loads the plug-in: starts one action from the command line.
// Usage: ACTION [Name=Value ...] [-o Name=Value ...]; -o sets one of the options "Version Control Systems" / "MKS Source".
using System;
using RentaRel.CustomActionApi.Interop;
using RentaRel.MKSSource.Example;

ICustomExecuteAction Action = args.Length == 0 ? null : ActionHost.Create(args[0]);
if (Action == null)
{
    Console.Error.WriteLine("Usage: ACTION [Name=Value ...] [-o Name=Value ...], ACTION an action class of RentaRel.MKSSource");
    return 2;
}

PropertyBag Properties = new PropertyBag();
PropertyBag Options = new PropertyBag();
for (int i = 1; i < args.Length; i++)
{
    PropertyBag Target = Properties;
    if (args[i] == "-o" && i + 1 < args.Length)
    {
        Target = Options;
        i++;
    }

    int Split = args[i].IndexOf('=');
    if (Split < 1)
    {
        Console.Error.WriteLine("Expected Name=Value: " + args[i]);
        return 2;
    }

    Target.Values[args[i].Substring(0, Split)] = args[i].Substring(Split + 1);
}

return ActionHost.Run(Action, new HostContext(Properties, Options)) ? 0 : 1;

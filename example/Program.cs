/*
 * Command-line example that passes its arguments to clsActivate.Activate and prints the three
 * fields of the CResult it returns.
 */
using System;
using SoltaTo;

class Program
{
    static void Main(string[] args)
    {
        if (args.Length < 4)
        {
            Console.WriteLine("Usage: Example macaddress correlationid productname version [clienttype]");
            return;
        }
        clsActivate activate = new clsActivate();
        // A fifth argument selects the five-argument overload as the client type; Convert.ToInt32
        // throws FormatException if it is not a number.
        CResult result = args.Length > 4
            ? activate.Activate(args[0], args[1], args[2], args[3], Convert.ToInt32(args[4]))
            : activate.Activate(args[0], args[1], args[2], args[3]);
        Console.WriteLine("isValid: " + result.isValid);
        Console.WriteLine("Message: " + result.Message);
        Console.WriteLine("Logmsg: " + result.Logmsg);
    }
}

// Stand-in for the vendor's OpenVPN build (include/openvpn.exe), which cannot be had here. It
// builds no tunnel: it reads the files the client hands it and prints the marker lines the client
// follows. Windows only: it waits on the named event given by --service.
using System;
using System.IO;
using System.Linq;
using System.Threading;

string config = null;
string authFile = null;
string serviceEvent = null;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--config" && i + 1 < args.Length)
    {
        config = args[++i];
    }
    else if (args[i] == "--auth-user-pass" && i + 1 < args.Length)
    {
        authFile = args[++i];
    }
    else if (args[i] == "--service" && i + 1 < args.Length)
    {
        serviceEvent = args[++i];
    }
}

if (config != null && File.Exists(config))
{
    foreach (string line in File.ReadAllLines(config).Where(l => l.StartsWith("remote ") || l.StartsWith("proto ")))
    {
        Console.WriteLine(line);
    }
}

string[] auth = authFile != null && File.Exists(authFile) ? File.ReadAllLines(authFile) : new string[0];
if (auth.Length < 2 || auth[0].Trim() == "" || auth[1].Trim() == "")
{
    Console.WriteLine("process-fatal: " + authFile + " holds no user name and password");
    return 1;
}

using (EventWaitHandle exitEvent = new EventWaitHandle(false, EventResetMode.ManualReset, serviceEvent))
{
    Console.WriteLine("process-connected as " + auth[0].Trim());
    exitEvent.WaitOne();
}
Console.WriteLine("clean-disconnected");
return 0;

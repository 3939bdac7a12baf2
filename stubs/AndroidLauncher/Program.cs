// Stand-in for the device's launcher: starts ObriVexDroid's MainLauncher activity on the host
// stand-in (with the deep link given as the first argument, if any), then takes the user's commands
// from standard input, one a line (see README.md).
using System;
using System.Threading;
using AndroidHost;

var host = new Host();
host.Post(() => host.LaunchMain(typeof(ObriVex.Droid.MainActivity).Assembly, args.Length > 0 ? args[0] : null));

new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null)
    {
        var command = line;
        if (command.Trim() != "") host.Post(() => host.Command(command));
    }

    host.Post(() => host.Command("quit"));
}) { IsBackground = true }.Start();

host.Run();

/*
 * Launches an executable from command-line arguments, prints its status and error text, and while
 * it runs calls StartWatch before printing its exit code.
 */
using System;
using ApplicationService.Launcher.WinApi;
using DomainModel.Launcher.Acesso;

// Uso: <pasta de instalação> <local> <executável> [argumentos]
var app = new App { Local = args[1], Executable = args[2] };
var control = new ProcessControl(app, args[0]);
// Extra arguments are joined with spaces, and when there are none, null is passed.
control.StartProcess(args.Length > 3 ? string.Join(" ", args[3..]) : null);
Console.WriteLine("Running: " + control.Running);
Console.WriteLine(control.ErrorMsg);
if (control.Running)
{
    control.StartWatch();
    Console.WriteLine("ExitCode: " + control.ExitCode);
}

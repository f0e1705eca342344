/*
 * Exercises ProcessControl with a temporary shell script whose exit status is its first argument,
 * so each test picks the exit code through StartProcess's argument and checks Running, ErrorMsg or
 * ExitCode.
 */
using System;
using System.IO;
using ApplicationService.Launcher.WinApi;
using DomainModel.Launcher.Acesso;
using Xunit;

public class ProcessControlTests
{
    /// <summary>
    /// Returns a new temporary root holding local/app.sh; with an empty local, Path.Combine places
    /// the script directly in the root.
    /// </summary>
    private static string Install(string local, bool executable = true)
    {
        var root = Directory.CreateTempSubdirectory().FullName;
        var script = Path.Combine(Directory.CreateDirectory(Path.Combine(root, local)).FullName, "app.sh");
        File.WriteAllText(script, "#!/bin/sh\nexit $1\n");
        // Without execute permission, the start itself fails.
        if (executable) File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserExecute);
        return root;
    }

    /// <summary>
    /// Text expected when the process exits early with the given code.
    /// </summary>
    private static string Failed(int code) =>
        "Processo não pode ser iniciado!" + Environment.NewLine + " Código de Erro: " + code;

    [Fact]
    public void StartProcessPassesArgumentsAndReportsEarlyExit()
    {
        var control = new ProcessControl(new App { Local = "bin", Executable = "app.sh" }, Install("bin"));
        control.StartProcess("3");
        // The script exits at once, so the tests expect Running to be false and ErrorMsg to carry
        // code 3.
        Assert.False(control.Running);
        Assert.Equal(Failed(3), control.ErrorMsg);
    }

    [Fact]
    public void StartWatchGivesExitCode()
    {
        var control = new ProcessControl(new App { Local = "bin", Executable = "app.sh" }, Install("bin"));
        control.StartProcess("5");
        control.StartWatch();
        Assert.Equal(5, control.ExitCode);

        // The same control is started again, and the second watch must report the new code rather
        // than 5.
        control.StartProcess("6");
        control.StartWatch();
        Assert.Equal(6, control.ExitCode);
    }

    [Fact]
    public void PathRules()
    {
        var control = new ProcessControl(new App { Executable = "app.sh" }, Install(""));
        control.StartProcess("4");
        Assert.Equal(Failed(4), control.ErrorMsg);

        // A missing executable yields a message that carries no code.
        control = new ProcessControl(new App { Local = "bin", Executable = "none.sh" }, Install("bin"));
        control.StartProcess("4");
        Assert.Equal("Aplicação não encontrada!", control.ErrorMsg);
    }

    [Fact]
    public void StartFailureReportsErrorMsg()
    {
        var control = new ProcessControl(new App { Local = "bin", Executable = "app.sh" }, Install("bin", false));
        // The earlier text must be replaced, not appended to.
        control.ErrorMsg = "antes";
        control.StartProcess("1");
        Assert.False(control.Running);
        Assert.Equal("Processo não pode ser iniciado!", control.ErrorMsg);
    }

    [Fact]
    public void StartProcessAgainOnSameControl()
    {
        var control = new ProcessControl(new App { Local = "bin", Executable = "app.sh" }, Install("bin"));
        control.StartProcess("1");
        control.StartProcess("2");
        Assert.Equal(Failed(2), control.ErrorMsg);
    }
}

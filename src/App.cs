/*
 * Describes an application as a Local subfolder and an Executable file name for ProcessControl to
 * launch.
 */
namespace DomainModel.Launcher.Acesso
{
    public class App
    {
        public string Local { get; set; }
        public string Executable { get; set; }
        public string Process { get; set; }
    }
}

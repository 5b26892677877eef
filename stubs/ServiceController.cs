// Stand-in for System.ServiceProcess.ServiceController (Mono throws NotImplementedException on
// Linux) and for the Windows service it controls, which does not exist here. Compiled into the
// program off Windows, where it wins over the framework's type. Only the members Form1 calls: each
// service's state is kept in "<name>.service" in the working directory, one line a change of
// state, the last line being its state now, so that a restart can be seen.
namespace System.ServiceProcess
{
	using System.IO;

	public enum ServiceControllerStatus
	{
		Stopped = 1,
		Running = 4
	}

	public class ServiceController
	{
		private readonly string stateFile;

		public ServiceController(string name)
		{
			stateFile = name + ".service";
		}

		public ServiceControllerStatus Status
		{
			get
			{
				string[] lines = File.Exists(stateFile) ? File.ReadAllLines(stateFile) : new string[0];
				return lines.Length == 0 ? ServiceControllerStatus.Stopped
					: (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), lines[lines.Length - 1]);
			}
		}

		public void Stop()
		{
			File.AppendAllText(stateFile, ServiceControllerStatus.Stopped + Environment.NewLine);
		}

		public void Start()
		{
			File.AppendAllText(stateFile, ServiceControllerStatus.Running + Environment.NewLine);
		}

		public void WaitForStatus(ServiceControllerStatus desiredStatus)
		{
			while (Status != desiredStatus)
				Threading.Thread.Sleep(250);
		}
	}
}

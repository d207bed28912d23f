// Replaces SD.Tools.Algorithmia (Commands): stand-in written from its callers.
namespace SD.Tools.Algorithmia.Commands
{
	/// <summary>
	/// Singleton which runs commands. As nothing is undone, commands aren't kept after they've run.
	/// </summary>
	public class CommandQueueManagerSingleton
	{
		#region Class Member Declarations
		private static readonly CommandQueueManagerSingleton _instance = new CommandQueueManagerSingleton();
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		private CommandQueueManagerSingleton()
		{
			this.RaiseEvents = true;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Gets the single instance of this class.
		/// </summary>
		public static CommandQueueManagerSingleton GetInstance()
		{
			return _instance;
		}


		/// <summary>
		/// Runs the command passed in.
		/// </summary>
		/// <typeparam name="T">The type of the state of the command.</typeparam>
		/// <param name="toRun">The command to run.</param>
		public void EnqueueAndRunCommand<T>(Command<T> toRun)
		{
			if(toRun != null)
			{
				toRun.Do();
			}
		}


		/// <summary>
		/// Starts a period in which commands run aren't undoable. As no command is undoable here, there's nothing to change.
		/// </summary>
		public void BeginNonUndoablePeriod()
		{
		}


		/// <summary>
		/// Ends a period started with BeginNonUndoablePeriod. As no command is undoable here, there's nothing to change.
		/// </summary>
		public void EndNonUndoablePeriod()
		{
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets whether the events of the command queue are to be raised to observers (e.g. a user interface). Default: true.
		/// </summary>
		public bool RaiseEvents { get; set; }
		#endregion
	}
}

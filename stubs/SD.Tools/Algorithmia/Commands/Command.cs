// Replaces SD.Tools.Algorithmia (Commands): stand-in written from its callers. Nothing undoes or redoes, so a command only runs its action.
using System;

namespace SD.Tools.Algorithmia.Commands
{
	/// <summary>
	/// Command which runs an action. The undo information and description its callers pass are accepted, but this stand-in has no undo
	/// and no command history which would show them.
	/// </summary>
	/// <typeparam name="T">The type of the state the command works on.</typeparam>
	public class Command<T>
	{
		#region Class Member Declarations
		private readonly Action _doAction;
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="doAction">The action to run.</param>
		/// <param name="undoAction">The action which would undo doAction.</param>
		/// <param name="description">The description of the command.</param>
		public Command(Action doAction, Action undoAction, string description)
		{
			_doAction = doAction;
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="doAction">The action to run.</param>
		/// <param name="getStateFunc">The function which would obtain the state before doAction runs.</param>
		/// <param name="setStateAction">The action which would restore that state.</param>
		/// <param name="description">The description of the command.</param>
		public Command(Action doAction, Func<T> getStateFunc, Action<T> setStateAction, string description)
			: this(doAction, (Action)null, description)
		{
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Creates a command with the actions passed in and runs it right away through the command queue manager.
		/// </summary>
		/// <param name="doAction">The action to run.</param>
		/// <param name="undoAction">The action which would undo doAction.</param>
		/// <param name="description">The description of the command.</param>
		public static void DoNow(Action doAction, Action undoAction = null, string description = "")
		{
			CommandQueueManagerSingleton.GetInstance().EnqueueAndRunCommand(new Command<T>(doAction, undoAction, description));
		}


		/// <summary>
		/// Runs the action of this command.
		/// </summary>
		public void Do()
		{
			_doAction?.Invoke();
		}
		#endregion
	}
}

using System;
using System.Collections.Concurrent;
using System.Timers;

namespace ElbeRel
{
	/*
	 * Keep track of the scheduled tasks, should there be any want to cancel them
	 * Having one class for one action, otherwise it could cause a memory leak as the actions
	 * become dependent and great effort has to happen in order to clean up these actions when not needed
	 */
	class ScheduledTask
	{
		internal readonly Action Action;
		internal Timer Timer;
		internal EventHandler TaskComplete;
		/// <summary>
		/// Runs the action once after timeoutMs, then raises TaskComplete so the scheduler can drop
		/// it.
		/// </summary>
		public ScheduledTask(Action action, int timeoutMs)
		{
			Action = action;
			Timer = new Timer
			{
				Interval = timeoutMs,
				AutoReset = false
			};
			Timer.Elapsed += TimerElapsed;
		}

		private void TimerElapsed(object sender, ElapsedEventArgs e)
		{
			// AutoReset is off, so the timer fires once; stopping and detaching here lets it go.
			// The action runs on a thread-pool thread, and completion is raised even if it throws.
			Timer.Stop();
			Timer.Elapsed -= TimerElapsed;
			Timer = null;
			try
			{
				Action();
			}
			finally
			{
				TaskComplete(this, EventArgs.Empty);
			}
		}
	}

	class Scheduler
	{

		/// <summary>
		/// Keyed by delegate, so scheduling an equal action while one is pending leaves the second
		/// untracked, though its timer still starts.
		/// </summary>
		private readonly ConcurrentDictionary<Action, ScheduledTask> _scheduledTasks = new ConcurrentDictionary<Action, ScheduledTask>();

		/// <summary>
		/// Schedules a task
		/// </summary>
		/// <param name="action">The action task to execute after the timeout elapses</param>
		/// <param name="timeoutMs">The timeout to wait</param>
		public void Execute(Action action, int timeoutMs)
		{
			//Create the Task and watch for Completion
			ScheduledTask task = new ScheduledTask(action, timeoutMs);
			task.TaskComplete += RemoveTask;

			//Keep reference of the task and start it
			_scheduledTasks.TryAdd(action, task);
			task.Timer.Start();
		}

		private void RemoveTask(object sender, EventArgs e)
		{
			ScheduledTask task = (ScheduledTask)sender;

			//Unsubscribe for event
			task.TaskComplete -= RemoveTask;

			//Remove the Task from the current list
			_scheduledTasks.TryRemove(task.Action, out task);
		}
	}
}

/*
 * Runs queued action tasks on one background thread, never more at once than the configured limit.
 * AddActionTasks puts each task in both the observable ActionTasks list and the pending queue,
 * then wakes the thread through newActionEvent. StartActionBackgroundThread must be called once
 * for anything to run. The loop drops finished tasks, starts at most one pending task per pass,
 * and sleeps while idle.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Extensions;
using VisuNetCC.Infrastructure.Services;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;

namespace VisuNetCC.Services
{
   internal class ActionService : IActionService
   {
      /// <summary>
      /// Auto-reset, so one Set releases a single wait and the event then closes again; a Set made
      /// while the loop is busy stays signaled until its next wait.
      /// </summary>
      private readonly AutoResetEvent newActionEvent = new AutoResetEvent(false);
      /// <summary>
      /// Tasks waiting to be started; the background loop is the only reader.
      /// </summary>
      private readonly ConcurrentQueue<IActionTask> notRunning = new();

      public ObservableCollection<IActionTask> ActionTasks { get; } = new ObservableCollection<IActionTask>();
      
      private bool isRunning = false;

      /// <summary>
      /// A task appears in ActionTasks at once, even before it starts; it is only signaled when
      /// something was queued, so an empty input leaves the loop asleep.
      /// </summary>
      public void AddActionTasks(IEnumerable<IActionTask> actionTasks)
      {
         foreach (var actionTask in actionTasks)
         {
            this.ActionTasks.Add(actionTask);
            this.notRunning.Enqueue(actionTask);
         }

         if (this.newActionEvent != null)
         {
            if (!this.notRunning.IsEmpty)
            {
               this.newActionEvent.Set();
            }
         }
      }

      /// <summary>
      /// Snapshot with ToArray first, because removing items while enumerating the collection
      /// itself would throw.
      /// </summary>
      public void ClearFinishedTasks()
      {
         var clearedTasks = this.ActionTasks.Where(x => x.ActionTaskStatus == ActionTaskStatus.Failed ||
                                                        x.ActionTaskStatus == ActionTaskStatus.Succeeded ||
                                                        x.ActionTaskStatus == ActionTaskStatus.Canceled).ToArray();
         
         for (int i = 0; i < clearedTasks.Length; i++)
         {
            this.ActionTasks.Remove(clearedTasks[i]);
         }
      }

      public void StartActionBackgroundThread()
      {
         if (this.isRunning)
         {
            Log.Warn(this, "Action Background Thread already started.", null);
            return;
         }
         this.isRunning = true;
         // A background thread does not keep the process alive when the application exits.
         var thread = new Thread(this.ActionBackgroundThreadRoutine) {IsBackground = true};
         thread.Start();
      }

      private void ActionBackgroundThreadRoutine()
      {
         var runningTasks = new List<Task>();
         while (true)
         {
            try
            {
               // Read on every pass, so a changed setting applies without a restart.
               var actionMax = VisuNetCCSettingsService.Instance.MaxSimultaneousActions; 
               if (runningTasks.Count > 0)
               {
                  // Walking backwards keeps RemoveAt from shifting items not yet checked.
                  for (var i = runningTasks.Count - 1; i >= 0; i--)
                  {
                     if (runningTasks[i].Status == TaskStatus.Canceled ||
                         runningTasks[i].Status == TaskStatus.Faulted ||
                         runningTasks[i].Status == TaskStatus.RanToCompletion)
                     {
                        Log.Debug(this, "Action Task finished.", null);
                        runningTasks.RemoveAt(i);
                     }
                  }
               }

               if (!this.notRunning.IsEmpty)
               {
                  // One task starts per pass, so with a limit of 3 and 5 queued, three start over
                  // about 300 ms and the rest wait for free slots.
                  if (runningTasks.Count < actionMax)
                  {
                     var success = this.notRunning.TryDequeue(out var task);
                     if (success)
                     {
                        var cancellationTokenSource = new CancellationTokenSource();
                        var runningTask = task!.Execute(cancellationTokenSource.Token);
                        runningTasks.Add(runningTask);
                        runningTask.FireAndForget();
                        Log.Debug(this, "Action Task started.", null);
                     }
                     else
                     {
                        Log.Error(this, "Could not dequeue Task.", null);
                     }
                  }
               }

               if (runningTasks.Count == 0 && this.notRunning.IsEmpty)
               {
                  // Waits at most 60 seconds when idle; AddActionTasks ends the wait early through
                  // Set.
                  this.newActionEvent?.WaitOne(60000);
               }
               
               Thread.Sleep(100);
            }
            catch (Exception ex)
            {
               Log.Error(this, "Error during ActionBackgroundThreadRoutine.", ex);
            }
         }
      }
   }
}

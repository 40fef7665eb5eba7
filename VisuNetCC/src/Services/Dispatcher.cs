/*
 * Runs actions on the WPF application's UI thread. With no current Application or dispatcher,
 * calls do nothing and InvokeAsync returns null instead of a Task.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using VisuNetCC.Infrastructure.Interfaces;

namespace VisuNetCC.Services {
    public class Dispatcher: IDispatcher {
        public void Invoke(Action action) {
            Application.Current?.Dispatcher?.Invoke(action);
        }

        public void BeginInvoke(Action action) {
            Application.Current?.Dispatcher?.BeginInvoke(action);
        }

        public Task InvokeAsync(Action action) {
            return Application.Current?.Dispatcher?.InvokeAsync(action)?.Task;
        }
    }
}

/*
 * Drives the inherited monitoring by calling Poll once a second from a System.Timers.Timer, whose
 * Elapsed event runs on a thread-pool thread and repeats until stopped. The constructor passes all
 * its arguments straight to RmDeviceAsyncMonitoringService.
 */
using System;
using DevExpress.Mvvm;
using VisuNetCC.CommunicationServices;
using VisuNetCC.CommunicationServices.Monitoring;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Infrastructure.Interfaces;

namespace VisuNetCC.Services {
    internal class DispatchingRmDeviceAsyncMonitoringService: RmDeviceAsyncMonitoringService {
        private System.Timers.Timer timer;

        public DispatchingRmDeviceAsyncMonitoringService(RmDeviceServiceLocator rmDeviceServiceLocator, IRmDeviceMonitoringServiceSettingProvider settingsProvider, IDispatcher dispatcher, IMessenger messenger, IDbProvider dbProvider, IDbProjectService dbProjectService) : base(rmDeviceServiceLocator, settingsProvider, dispatcher, messenger, dbProvider, dbProjectService) {
        }

        public override void Start() {
            timer = new System.Timers.Timer {
                Interval = TimeSpan.FromSeconds(1).TotalMilliseconds
            };
            timer.Elapsed += (s, ea) => Poll();

            timer.Start();
        }
    }
}

/*
 * These tests check StatusReportConverter and StatusReportClient. The converter parses and formats
 * status lines of six semicolon-separated fields: type, percent, step, current step, total steps
 * and message. The client connects over TCP, reads lines and passes each parsed report to a
 * callback. The client tests serve from a TcpListener on a loopback port picked by the operating
 * system, and each test stops its listener at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using RMShell.FactoryReset.Shared.Converter;
using RMShell.FactoryReset.Shared.Exceptions;
using RMShell.FactoryReset.Shared.Models;
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;
using RMShell.FactoryReset.Shared.Services;
using Xunit;

namespace VisuNetCC.Tests.FactoryReset
{
    public class StatusReportTests
    {
        [Fact]
        public void StringToStatusReport_ReadsAllFields()
        {
            var report = StatusReportConverter.StringToStatusReport("1;50;3;2;4;Copying");

            Assert.Equal(AutoRunTypeV2.ApplyImage, report.AutoRunType);
            Assert.Equal(50, report.Percent);
            Assert.Same(StatusReportStep.ApplyImage, report.Step);
            Assert.Equal(2, report.CurrentStep);
            Assert.Equal(4, report.TotalSteps);
            Assert.Equal("Copying", report.Message);
            Assert.Equal("1;50;3;2;4;Copying", StatusReportConverter.StatusReportToString(report));
        }

        [Fact]
        public void UnknownTypeAndStep_FallBackToUnknown()
        {
            // "x" is not a known type and 99 is not a known step, so both fall back to Unknown
            // instead of throwing. An empty message is allowed.
            var report = StatusReportConverter.StringToStatusReport("x;100;99;0;0;");

            Assert.Equal(AutoRunTypeV2.Unknown, report.AutoRunType);
            Assert.Same(StatusReportStep.Unknown, report.Step);
        }

        [Fact]
        public void BadReports_Throw()
        {
            Assert.Throws<StatusReportConverterMessageTooShortException>(() => StatusReportConverter.StringToStatusReport(" "));
            // A message of 10240 characters pushes the line past the allowed length.
            Assert.Throws<StatusReportConverterMessageTooLongException>(() => StatusReportConverter.StringToStatusReport("1;1;1;1;1;" + new string('a', 10240)));
            Assert.Throws<StatusReportConverterElementException>(() => StatusReportConverter.StringToStatusReport("1;50;3;2;4;Copy;ing"));
            Assert.Throws<StatusReportConverterParseException>(() => StatusReportConverter.StringToStatusReport("1;half;3;2;4;Copying"));
        }

        [Fact]
        public void StatusReportClient_PassesReportsFromHostToCallback()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The host runs on its own task because StartClient blocks while reading. Disposing
            // the writer flushes and closes the stream, which lets StartClient return.
            var host = Task.Run(() =>
            {
                using (var connection = listener.AcceptTcpClient())
                using (var writer = new StreamWriter(connection.GetStream()))
                {
                    writer.WriteLine("2;10;4;1;3;Capturing");
                    // This malformed line is skipped without ending the read, because only two
                    // reports are expected.
                    writer.WriteLine("broken");
                    writer.WriteLine("2;100;7;3;3;Disk full");
                }
            });

            var reports = new List<StatusReport>();
            using (var client = new StatusReportClient())
            {
                client.StartClient("127.0.0.1", port, reports.Add, CancellationToken.None);
            }
            host.Wait();
            listener.Stop();

            Assert.Equal(2, reports.Count);
            Assert.Equal("Capturing", reports[0].Message);
            Assert.Same(StatusReportStep.Failed, reports[1].Step);
        }

        [Fact]
        public void StatusReportClient_EndsWhenCancelled()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;

            using (var cancellation = new CancellationTokenSource(500))
            using (var client = new StatusReportClient())
            {
                client.StartClient("127.0.0.1", port, r => { }, cancellation.Token);
                Assert.True(cancellation.IsCancellationRequested);
            }
            listener.Stop();
        }

        [Fact]
        public void StatusReportClient_RejectsBadAddressAndUnreachableHost()
        {
            // Once the listener stops, nothing is listening on the port, so connecting must fail
            // with the connection exception. The host name "device" is not an IP literal and is
            // rejected with the parse exception.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            using (var client = new StatusReportClient())
            {
                Assert.Throws<StatusReportClientParseIPException>(() => client.StartClient("device", port, r => { }, CancellationToken.None));
                Assert.Throws<StatusReportClientConnectionException>(() => client.StartClient("127.0.0.1", port, r => { }, CancellationToken.None));
            }
        }
    }
}

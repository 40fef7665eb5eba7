/*
 * Converts between a StatusReport and a six-field semicolon-separated string: auto-run type as a
 * number, percent, step value, current step, total steps and message. Parsing rejects blank input,
 * over-long input and a wrong field count. An unreadable type or step becomes Unknown, while an
 * unreadable percent, current step or total steps throws. Writing applies the same length limit as
 * reading.
 */
using System;
using RMShell.FactoryReset.Shared.Exceptions;
using RMShell.FactoryReset.Shared.Models;
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;

namespace RMShell.FactoryReset.Shared.Converter
{
    public class StatusReportConverter
    {
        /// <summary>
        /// Upper bound in characters, checked both when reading and when writing.
        /// </summary>
        private const int MAX_LENGTH = 10240;

        public static StatusReport StringToStatusReport(string statusReportString)
        {
            StatusReport statusReport = new StatusReport();

            if (string.IsNullOrWhiteSpace(statusReportString))
            {
                throw new StatusReportConverterMessageTooShortException(
                    "The Status Report string is too short. It's NUll, empty or Whitespace.");
            }

            if (statusReportString.Length > MAX_LENGTH)
            {
                throw new StatusReportConverterMessageTooLongException(
                    $"The Status Report string is too long. Expected max:{MAX_LENGTH} but it was {statusReportString.Length} ");
            }

            var splittedStatusReportString = statusReportString.Split(';');

            const int expectedSplitLenth = 6;
            // A message containing ';' splits into more than six parts and is rejected here, and
            // StatusReportToString writes it unescaped; "1;50;3;2;5;Copying" gives exactly six
            // parts.
            if (splittedStatusReportString.Length != expectedSplitLenth)
            {
                throw new StatusReportConverterElementException(
                    $"Could not convert status report string to StatusReport. Missing component. Components found: {splittedStatusReportString.Length} expected {expectedSplitLenth}.");
            }

            // Enum.TryParse accepts names or numbers, and an undefined number such as "7" still
            // succeeds and is stored as is.
            if (Enum.TryParse(splittedStatusReportString[0], out AutoRunTypeV2 autoRunType))
            {
                statusReport.AutoRunType = autoRunType;
            }
            else
            {
                statusReport.AutoRunType = AutoRunTypeV2.Unknown;
            }


            // No range check, so a value such as 150 or -1 is kept unchanged.
            if (int.TryParse(splittedStatusReportString[1], out var percent))
            {
                statusReport.Percent = percent;
            }
            else
            {
                throw new StatusReportConverterParseException("Could not parse Percentage.");
            }


            if (int.TryParse(splittedStatusReportString[2], out var stepNumber))
            {
                statusReport.Step = StatusReportStep.FromValue(stepNumber);
            }
            else
            {
                statusReport.Step = StatusReportStep.Unknown;
            }

            if (int.TryParse(splittedStatusReportString[3], out var currentStep))
            {
                statusReport.CurrentStep = currentStep;
            }
            else
            {
                throw new StatusReportConverterParseException("Could not parse CurrentStep");
            }

            if (int.TryParse(splittedStatusReportString[4], out var totalSteps))
            {
                statusReport.TotalSteps = totalSteps;
            }
            else
            {
                throw new StatusReportConverterParseException("Could not parse TotalSteps");
            }

            // The message is the last field taken verbatim and may be empty.
            statusReport.Message = splittedStatusReportString[5];

            return statusReport;
        }

        public static string StatusReportToString(StatusReport statusReport)
        {
            string statusReportString = string.Empty;

            // The type is written as its integer so that the number parse in StringToStatusReport
            // reads it back.
            statusReportString =
                $"{(int) (statusReport.AutoRunType)};{statusReport.Percent};{statusReport.Step.Value};{statusReport.CurrentStep};{statusReport.TotalSteps};{statusReport.Message}";


            if (string.IsNullOrWhiteSpace(statusReportString))
            {
                throw new StatusReportConverterMessageTooShortException(
                    "The Status Report string is too short. It's NUll, empty or Whitespace.");
            }

            // Only a long Message can push the result past the limit, which makes writing throw
            // rather than truncate.
            if (statusReportString.Length > MAX_LENGTH)
            {
                throw new StatusReportConverterMessageTooLongException(
                    $"The Status Report string is too long. Expected max:{MAX_LENGTH} but it was {statusReportString.Length} ");
            }

            return statusReportString;
        }
    }
}

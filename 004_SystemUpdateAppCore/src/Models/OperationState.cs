/*
 * Mutable record of one operation's progress: a new GUID id and local start time are set on
 * creation, and completed steps are logged as time-stamped lines alongside the paths involved.
 */
using System;
using System.Collections.Generic;

namespace SystemUpdateAppCore.Models
{
    public class OperationState
    {
        public string OperationId { get; set; }
        public string BackupPath { get; set; }
        public string TempFolder { get; set; }
        public string ProductionFolder { get; set; }
        public GetUpgradeFilePathDialog.SourceType? SourceType { get; set; }
        public List<string> CompletedSteps { get; set; }
        public DateTime StartTime { get; set; }

        public OperationState()
        {
            OperationId = Guid.NewGuid().ToString();
            CompletedSteps = new List<string>();
            StartTime = DateTime.Now;
        }

        public void AddCompletedStep(string stepName)
        {
            // Time of day only, so entries spanning midnight carry no date.
            var timestamp = DateTime.Now.ToString("HH:mm:ss.fff");
            CompletedSteps.Add($"[{timestamp}] {stepName}");
        }

        public string GetStepsSummary()
        {
            // An empty list gives a fixed message instead of an empty string.
            if (CompletedSteps.Count == 0) return "No steps completed";
            return string.Join(Environment.NewLine, CompletedSteps);
        }
    }
}

/*
 * Console entry point that rotates the system encryption keys of an existing installation. It
 * first requires administrator rights, then finds the installation folder, either by
 * auto-detection or by prompting until a folder passes the MfaServer check. Two typed
 * confirmations must follow. Only then does it call SystemKeyRotation.RotateKeys with a
 * WebConfigMigrationHelper, and both objects send their log output to the console. Every exit path
 * waits for a key press, so the window stays open.
 */
using ConfigurationManagementLib;
using ElsaRix.Console;
using System;
using System.IO;
using System.Windows.Forms;

namespace SystemConfigurationKeyRotationTool
{
    class Program
    {
        static void Main(string[] args)
        {
            // The admin check comes before any folder lookup or prompt, so a non-elevated run
            // exits without asking anything.
            if (!Util.IsRunningAsAdministrator())
            {
                ConsoleManager.WriteLine("You must run this tool as Administrator. Please restart the tool using 'Run as Administrator' option.");
                ConsoleManager.PromptForAnyKeyToEnd("Hit anykey to end");
                return;
            }
            string existingInstallPath;
            string existingConfigFilePath;
            string systemDrive = Util.GetProductRootFolder();
            (existingInstallPath, _) = Util.FindCurrentProductionRootFolderPath(systemDrive);
            if (existingInstallPath != null)
            {
                // Any answer other than q or no, in any case, keeps the detected path.
                string installationAnswer = ConsoleManager.PromptForQuestion("yes", $"Is " + existingInstallPath + " the correct PelreZa installation? Enter=Yes, NO=Select another folder or Q=Quit");
                if (installationAnswer.ToLower().Equals("q"))
                {
                    ConsoleManager.WriteLine("Rotation aborted as requested.");
                    ConsoleManager.PromptForAnyKeyToEnd("Hit anykey to end");
                    return;
                }
                else if (installationAnswer.ToLower().Equals("no"))
                {
                    // Clearing the path forces the manual entry loop below.
                    existingInstallPath = string.Empty;
                }
            }
            // Repeats until a typed folder passes the MfaServer check or the user quits.
            while (string.IsNullOrEmpty(existingInstallPath))
            {
                ConsoleManager.WriteLine("We need to know the current production PelreZa installation root folder to proceed.");
                ConsoleManager.WriteLine("If you do not know where this is, please contact support.");
                existingInstallPath = ConsoleManager.PromptForQuestion("n", "Please enter existing PelreZa Installation folder. If you do not know where this is, please contact support. Q=Quit ");
                // An answer of n, which is also the value passed as the prompt's first argument,
                // counts as no input and asks again.
                if (existingInstallPath.ToLower().Equals("n"))
                {
                    existingInstallPath = string.Empty;
                }
                else if (existingInstallPath.ToLower().Equals("q"))
                {
                    ConsoleManager.WriteLine("Rotation aborted as requested.");
                    ConsoleManager.PromptForAnyKeyToEnd("Hit anykey to end");
                    return;
                }
                else
                {
                    // A relative entry such as Apps\Server is checked under systemDrive; a rooted
                    // path is checked with an empty root.
                    var installRoot = Path.IsPathRooted(existingInstallPath) ? "" : systemDrive;
                    existingConfigFilePath = Util.CheckMfaServerPathExists(installRoot, Path.Combine(existingInstallPath, "MfaServer"));
                    // Tries the MfaServer subfolder first, then the entered folder itself; the
                    // result is only tested for null.
                    if (existingConfigFilePath == null) existingConfigFilePath = Util.CheckMfaServerPathExists(installRoot, Path.Combine(existingInstallPath));
                    if (existingConfigFilePath == null)
                    {
                        ConsoleManager.WriteLine($"Could not find MfaServer folder in {existingInstallPath}. Please try again.");
                        existingInstallPath = string.Empty;
                    }
                }
            }

            string answer = ConsoleManager.PromptForQuestion("", $"Are you sure you want to rotate the system encryption keys for {existingInstallPath}? ROTATE=confirm or Q=Quit");

            // Only rotate, in any case, goes on; an empty or other answer aborts.
            if (!answer.ToLower().Equals("rotate"))
            {
                ConsoleManager.WriteLine("Rotation aborted as requested.");
                ConsoleManager.PromptForAnyKeyToEnd("Hit anykey to end");
                return;
            }
            string backupAnswer = ConsoleManager.PromptForQuestion("", $"Did you back up your existing database? YES=Confirm or Q=Quit");
            // The backup confirmation likewise accepts only yes, in any case.
            if (!backupAnswer.ToLower().Equals("yes"))
            {
                ConsoleManager.WriteLine("Rotation aborted as requested.");
                ConsoleManager.PromptForAnyKeyToEnd("Hit anykey to end");
                return;
            }
            var webConfigMigrationHelper = new WebConfigMigrationHelper() { WriteFormattedLog = (message, level) => ConsoleManager.WriteLine(message) };

            // Both log delegates ignore the level and print just the message.
            var rotationResult = new SystemKeyRotation() { WriteFormattedLog = (message, level) => ConsoleManager.WriteLine(message) }.RotateKeys(existingInstallPath, webConfigMigrationHelper, false);

            ConsoleManager.WriteLine($"Rotation ended. Return code = {rotationResult} ");
            ConsoleManager.PromptForAnyKeyToEnd("Hit anykey to end");

        }
    }
}

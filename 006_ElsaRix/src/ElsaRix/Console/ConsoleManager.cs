namespace ElsaRix.Console
{
    /// <summary>
    /// Console prompts of the command-line tools.
    /// </summary>
    public static class ConsoleManager
    {
        public static void WriteLine(string message)
        {
            System.Console.WriteLine(message);
        }

        /// <summary>
        /// Shows the prompt and returns the answer, or the default answer when it is empty. At the end
        /// of input it answers "Q", as a user quits.
        /// </summary>
        public static string PromptForQuestion(string defaultAnswer, string prompt)
        {
            System.Console.Write(prompt + " ");
            var answer = System.Console.ReadLine();
            if (answer == null) return "Q";
            return string.IsNullOrWhiteSpace(answer) ? defaultAnswer : answer.Trim();
        }

        public static void PromptForAnyKeyToEnd(string prompt)
        {
            System.Console.WriteLine(prompt);
            if (System.Console.IsInputRedirected)
                System.Console.Read();
            else
                System.Console.ReadKey(true);
        }
    }
}

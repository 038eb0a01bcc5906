/*
 * Parses distribution package names of the form SP_<UPDATE|PATCH>_SPAS_<release>_<MMDDYYYY> and
 * builds names in the same form. The constructor parses at once and stores the parts, with
 * problems reported through IsValid and ErrorMessage; FromFilePath first reduces a path to its
 * bare file name. GetDescription turns a valid result into readable text, and
 * CreateDistributionName with FormatDate produces names the regex accepts when the release fits
 * its shape.
 */
using System.Text.RegularExpressions;

namespace SystemUpdateAppCore.Models
{
    public class DistributionNameParser
    {
        /// <summary>
        /// Anchored, case-insensitive match: the release is two digits, an underscore, digits, and
        /// an optional third underscore-digits part, followed by exactly eight date digits.
        /// Example: SP_patch_spas_24_3_1 plus eight digits matches with release 24_3_1.
        /// </summary>
        private static readonly string DistributionNamePattern = @"^SP_(?<updatetype>UPDATE|PATCH)_(?<productcomponent>SPAS)_(?<release>\d{2}_\d+(?:_\d+)?)_(?<date>\d{8})$";
        private static readonly Regex DistributionNameRegex = new Regex(DistributionNamePattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public string OriginalFileName { get; private set; }

        public UpdateType Type { get; private set; }

        public ProductComponent Component { get; private set; }

        public string Release { get; private set; }

        public DateTime ReleaseDate { get; private set; }

        public bool IsValid { get; private set; }

        public string ErrorMessage { get; private set; }

        public DistributionNameParser(string fileName)
        {
            // Null becomes empty so ParseFileName reports the empty-name error instead of
            // throwing.
            OriginalFileName = fileName ?? string.Empty;
            ErrorMessage = string.Empty;
            ParseFileName();
        }

        public static DistributionNameParser FromFilePath(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return new DistributionNameParser(string.Empty);
            }

            // Drops the directory and only the last extension, so a name like X.tar.gz leaves
            // X.tar, which fails the match.
            var fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            return new DistributionNameParser(fileName);
        }

        /// <summary>
        /// Checks only the pattern; a name with month 13 passes here yet yields an invalid parser,
        /// because the date check happens only in ParseFileName.
        /// </summary>
        public static bool IsValidDistributionName(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return false;
            }

            return DistributionNameRegex.IsMatch(fileName);
        }

        /// <summary>
        /// The release is inserted unchecked and any non-Update type becomes PATCH, so the result
        /// parses back only if the release fits the regex.
        /// </summary>
        public static string CreateDistributionName(UpdateType updateType, ProductComponent component, string release, DateTime releaseDate)
        {
            var operationType = updateType == UpdateType.Update ? "UPDATE" : "PATCH";
            var comp = component.ToString();
            var dateStr = FormatDate(releaseDate);

            return $"SP_{operationType}_{comp}_{release}_{dateStr}";
        }

        public string GetDescription()
        {
            if (!IsValid)
            {
                return $"Invalid distribution: {ErrorMessage}";
            }

            var operationType = Type == UpdateType.Update ? "In-Place Update" : "Maintenance Release";
            var componentName = Component == ProductComponent.SPAS ? "PelreZa Authentication Server" : Component.ToString();
            // Underscores become dots for display, so 24_3_1 becomes 24.3.1.
            var releaseDisplay = Release.Replace('_', '.');

            return $"{operationType} for {componentName}, Version {releaseDisplay}, Released {ReleaseDate:yyyy-MM-dd}";
        }

        #region Private Methods

        /// <summary>
        /// Type, Component and Release are assigned before the date check, so after a date failure
        /// they keep parsed values while IsValid is false; read them only when IsValid is true.
        /// </summary>
        private void ParseFileName()
        {
            if (string.IsNullOrWhiteSpace(OriginalFileName))
            {
                IsValid = false;
                ErrorMessage = "File name is empty or null";
                return;
            }

            var match = DistributionNameRegex.Match(OriginalFileName);
            if (!match.Success)
            {
                IsValid = false;
                ErrorMessage = $"File name does not match expected format: SP_<UPDATE|PATCH>_<SPAS>_<YY_version_subversion>_<MMDDYYYY>";
                return;
            }

            try
            {
                // Uppercased because the match is case-insensitive; anything other than UPDATE is
                // PATCH, the only other text the regex allows.
                var updateTypeStr = match.Groups["updatetype"].Value.ToUpperInvariant();
                Type = updateTypeStr == "UPDATE" ? UpdateType.Update : UpdateType.Patch;

                var componentStr = match.Groups["productcomponent"].Value.ToUpperInvariant();
                if (componentStr != "SPAS")
                {
                    IsValid = false;
                    ErrorMessage = $"Unsupported product component: {componentStr}. Only SPAS is currently supported.";
                    return;
                }
                Component = ProductComponent.SPAS;

                Release = match.Groups["release"].Value;

                var dateStr = match.Groups["date"].Value;
                if (!TryParseDate(dateStr, out var releaseDate))
                {
                    IsValid = false;
                    ErrorMessage = $"Invalid date format: {dateStr}. Expected MMDDYYYY format.";
                    return;
                }
                ReleaseDate = releaseDate;

                IsValid = true;
                ErrorMessage = string.Empty;
            }
            catch (Exception ex)
            {
                IsValid = false;
                ErrorMessage = $"Error parsing distribution name: {ex.Message}";
            }
        }

        /// <summary>
        /// Reads MMDDYYYY. The range check is coarse: a day that does not exist in its month, such
        /// as 30 in month 02, passes it and is rejected when the DateTime constructor throws.
        /// </summary>
        private static bool TryParseDate(string dateStr, out DateTime date)
        {
            date = default;

            if (string.IsNullOrWhiteSpace(dateStr) || dateStr.Length != 8)
            {
                return false;
            }

            try
            {
                var monthStr = dateStr.Substring(0, 2);
                var dayStr = dateStr.Substring(2, 2);
                var yearStr = dateStr.Substring(4);

                if (!int.TryParse(monthStr, out var month) ||
                    !int.TryParse(dayStr, out var day) ||
                    !int.TryParse(yearStr, out var year))
                {
                    return false;
                }

                // Years outside 2020 to 2099 are rejected even though the regex matched.
                if (month < 1 || month > 12 || day < 1 || day > 31 || year < 2020 || year > 2099)
                {
                    return false;
                }

                try
                {
                    date = new DateTime(year, month, day);
                    return true;
                }
                catch (ArgumentOutOfRangeException)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Month and day are padded to two digits and the year is written as is, giving the
        /// MMDDYYYY layout TryParseDate reads.
        /// </summary>
        private static string FormatDate(DateTime date)
        {
            var month = date.Month.ToString("D2");
            var day = date.Day.ToString("D2");
            var year = date.Year.ToString();

            return month + day + year;
        }

        #endregion

        #region Nested Types

        public enum UpdateType
        {
            Update,
            Patch
        }

        public enum ProductComponent
        {
            /// <summary>
            /// Its name is written into created file names, so it must stay equal to the component
            /// text the regex accepts.
            /// </summary>
            SPAS
        }

        #endregion
    }
}

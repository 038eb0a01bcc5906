/*
 * Turns comma-separated text into a DataTable of strings, and in the same file loads and checks
 * the site licence. Parse pulls rows from a private CsvStream, which reads the input in
 * 4096-character blocks and splits fields with quote handling. Parse then puts a zero-based id
 * column in front of each row. LicenseInfo hands licence text to CryptoLicense in ParseLicenseFile
 * and copies its status, limits, feature flags and host names into its own properties.
 * ReadLicenseFile, ReadLicenseFileRaw and WriteLicenseFile find or store the file, and the first
 * and last of these rely on that parse step.
 */
using System;
using System.Collections;
using System.IO;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.SessionState;
using DalveVan.Database;
using DalveVan.Extensions;

namespace DalveVan.Utility
{
    public class CsvParser
    {
        public static DataTable Parse(TextReader stream, bool headers)
        {
            var csvTable = new DataTable();
            var csvStream = new CsvStream(stream);

            var row = csvStream.GetNextRow();
            // Input with no rows at all returns null rather than an empty table, so callers must
            // check for null.
            if (row == null) return null;

            // "id" is always the first column and holds the row counter, which is why later column
            // counts subtract one for it.
            csvTable.Columns.Add("id");

            if (headers)
            {
                // Blank or repeated header names get generated names. For example, the header
                // Name,,Name gives the columns id, Name, Column1, Column2.
                foreach (var c in row)
                    if (c != null && c.Length > 0 && !csvTable.Columns.Contains(c))
                        csvTable.Columns.Add(c, typeof(string));
                    else
                        csvTable.Columns.Add(GetNextColumnHeader(csvTable), typeof(string));
                row = csvStream.GetNextRow();
            }

            var id = 0;
            while (row != null)
            {
                // A blank or whitespace-only line arrives as a single empty field. It is skipped
                // and does not use up an id.
                if (row.Length == 1 && row[0].Trim().IsNullOrEmpty())
                {
                    row = csvStream.GetNextRow();
                    continue;
                }

                while (row.Length > csvTable.Columns.Count - 1) csvTable.Columns.Add(GetNextColumnHeader(csvTable), typeof(string));

                // The id is put in front of the row, so a,b on the third data row becomes 2, a, b.
                // Rows longer than the current columns first add generated columns. Shorter rows
                // leave the remaining columns at their default value when the row is added.
                row = new[] { id.ToString() }.Concat(row).ToArray();
                csvTable.Rows.Add(row);
                id++;
                row = csvStream.GetNextRow();
            }

            return csvTable;
        }

        /// <summary>
        /// Tries Column1, Column2 and so on, and returns the first name not already in the table.
        /// Counting restarts at 1 on every call.
        /// </summary>
        private static string GetNextColumnHeader(DataTable table)
        {
            var aNumber = 1;
            string columnName;
            do
            {
                columnName = "Column" + aNumber++;
            } while (table.Columns.Contains(columnName));

            return columnName;
        }

        /// <summary>
        /// Wraps the reader with its own buffer, position and end-of-line and end-of-stream flags.
        /// Because this state carries over between calls, one instance reads one stream in order.
        /// </summary>
        private class CsvStream
        {
            private readonly char[] _buffer = new char[4096];

            private readonly TextReader _stream;

            private bool _eos;
            private bool _eol;

            private int _length;
            private int _pos;

            public CsvStream(TextReader s)
            {
                _stream = s;
            }

            /// <summary>
            /// Collects fields until GetNextItem signals the end of the line or the end of the
            /// stream by returning null. It returns null only when the stream ends before any
            /// field, and that null ends Parse's loop.
            /// </summary>
            public string[] GetNextRow()
            {
                var row = new ArrayList();
                while (true)
                {
                    var item = GetNextItem();
                    if (item == null)
                    {
                        if (row.Count == 0) return null;

                        return (string[])row.ToArray(typeof(string));
                    }

                    row.Add(item);
                }
            }

            private string GetNextItem()
            {
                // The previous field ended its line, so this call closes the row by returning null
                // and clears the flag for the next row.
                if (_eol)
                {
                    _eol = false;
                    return null;
                }

                var quoted = false;
                var first = true;
                var lastWasQuote = false;

                var item = new StringBuilder();
                while (true)
                {
                    var c = GetNextChar(true);

                    // At the end of the stream, an empty trailing field is dropped. For example,
                    // "a," with no final newline yields one field, not two.
                    if (_eos)
                    {
                        if (item.Length <= 0) return null;

                        return item.ToString();
                    }

                    // A comma ends the field unless it falls inside an open quoted field. Once the
                    // closing quote has been seen, a comma ends the field again.
                    if ((lastWasQuote || !quoted) && c == ',') return item.ToString();

                    // A line break ends the field and sets _eol. CR LF counts as one break, and a
                    // lone CR also ends the line. Inside an open quote, line breaks are kept as
                    // data.
                    if ((first || lastWasQuote || !quoted) && (c == '\n' || c == '\r'))
                    {
                        _eol = true;
                        if (c == '\r' && GetNextChar(false) == '\n') GetNextChar(true);
                        return item.ToString();
                    }

                    // Spaces before a field's first character are skipped, while spaces later in
                    // the field are kept.
                    if (first && c == ' ') continue;

                    // The opening quote is not stored; it only switches on quoted mode.
                    if (first && c == '"')
                    {
                        quoted = true;
                        first = false;
                    }
                    else if (first)
                    {
                        first = false;
                        item.Append(c);
                    }
                    else if (c == '"' && quoted)
                    {
                        // Looks at the next character without consuming it. A doubled quote
                        // becomes one literal quote, so "a""b" gives a"b. A single quote closes
                        // the field, but any characters after it and before the comma are still
                        // appended.
                        if (GetNextChar(false) == '"')
                            item.Append(GetNextChar(true));
                        else
                            lastWasQuote = true;
                    }
                    else
                    {
                        item.Append(c);
                    }
                }
            }

            /// <summary>
            /// With eat set to false, the character is read without advancing. When the buffer is
            /// used up, it is refilled from the reader. A read of zero characters sets _eos and
            /// returns '\0', and _eos is never cleared afterwards.
            /// </summary>
            private char GetNextChar(bool eat)
            {
                if (_pos < _length)
                    return eat ? _buffer[_pos++] : _buffer[_pos];

                _length = _stream.ReadBlock(_buffer, 0, _buffer.Length);
                if (_length == 0)
                {
                    _eos = true;
                    return '\0';
                }

                _pos = 0;
                return eat ? _buffer[_pos++] : _buffer[_pos];
            }
        }
    }

    [Obsolete("Use MfaServerLicense instead. This class is maintained for backward compatibility only.")]
    public class LicenseInfo
    {
        private string _errorMsg = string.Empty;
        /// <summary>
        /// These defaults stay in force when the licence has no expiry date or user limit: ten
        /// years from construction and 10 users.
        /// </summary>
        private DateTime _expirationDate = DateTime.Now.AddYears(10);
        /// <summary>
        /// site.lic is the file that is written and the first one searched; site.txt is only read
        /// as a fallback.
        /// </summary>
        private readonly string _fileName = "site.lic";
        private readonly string _fileNameOld = "site.txt";

        private bool _hasExpirationDate = true;
        private int _maxUsers = 10;

        public LicenseInfo()
        {
            DaysUsed = 0;
            MaxDays = 0;
            HostedInstall = false;
            CommunityEdition = false;
            Sso = false;
            HasUserData = false;
            BypassHostNameValidation = false;
        }

        public bool BypassHostNameValidation { get; set; }

        public bool CommunityEdition { get; set; }
        public short DaysUsed { get; set; }
        public bool Evaluation { get; set; }
        public bool EvaluationExpired { get; set; }
        public DateTime ExpirationDate => _expirationDate;
        public bool HasExpirationDate => _hasExpirationDate;
        public bool HasUserData { get; set; }
        public bool HostedInstall { get; set; }
        public string[] HostNames { get; private set; }

        public string LastError
        {
            get => _errorMsg;
            set => _errorMsg = value;
        }

        public LogicNP.CryptoLicensing.LicenseStatus LicenseStatus { get; set; }
        public short MaxDays { get; set; }

        public int MaxUsers
        {
            get => _maxUsers;
            set => _maxUsers = value;
        }

        public bool Sso { get; set; }
        public string UserData { get; set; }

        /// <summary>
        /// Gives a meaningful answer only after ParseLicenseFile has succeeded on a licence with
        /// user data, because HostNames is filled there. Names are trimmed and compared ignoring
        /// case. Without user data, the method records an error and returns false.
        /// </summary>
        public bool IsLicensedHost(string fqdn)
        {
            if (HasUserData)
            {
                foreach (var host in HostNames)
                    if (fqdn.Equals(host.Trim(), StringComparison.OrdinalIgnoreCase))
                        return true;
            }
            else
            {
                _errorMsg = @"This license has no host name data and it needs to.";
            }

            return false;
        }

        public bool ParseLicenseFile(string licenseText)
        {
            // The second argument is the validation key passed to CryptoLicense, and it is used
            // exactly as given.
            var lic =
                new LogicNP.CryptoLicensing.CryptoLicense(licenseText,
                    "AAAEAAGV7jrNKFiWBmQQkYXBYUUT8UUBVhHveqz/o2m+MxmWZ4r58GksJJ5iD789ByRv94abf8KX9g/KxrgXWdlE4ngCtgOeu7xZEoyyr7xe+fwrbftjLgtYXlJohIzw4EBP6De8J9YzbPNsW/tdRx7eXO7A63aHCluGZDL6ddrii/grMuMz1Dcy66R57DEDQ+cKpoAIReTKLgnV5EVFyeff6wQJFRDFTmWPhOcDcFxYkBHA3CRMrH9AsKpoyZHT6KPiay919xQkAFu2cOoS9D3QSVOeqVwkOuMnErqGHl6MPwAmp288Qk0peiN/1f61TppOLd+MjTP/RSSl1VfCDE8H+xXLAwABAAE=");
            // Status, expiry, feature flags, user limit and usage days are copied before any
            // validity check. These properties therefore hold the licence's values even when the
            // method returns false.
            LicenseStatus = lic.Status;
            _hasExpirationDate = lic.HasDateExpires;
            if (lic.HasDateExpires) _expirationDate = lic.DateExpires;

            HostedInstall = lic.IsFeaturePresent(LogicNP.CryptoLicensing.LicenseFeatures.Feature1, false);
            BypassHostNameValidation = lic.IsFeaturePresent(LogicNP.CryptoLicensing.LicenseFeatures.Feature4, false);
            CommunityEdition = lic.IsFeaturePresent(LogicNP.CryptoLicensing.LicenseFeatures.Feature2, false);
            Sso = lic.IsFeaturePresent(LogicNP.CryptoLicensing.LicenseFeatures.Feature3, false);

            if (lic.HasNumberOfUsers) _maxUsers = lic.NumberOfUsers;

            MaxDays = lic.MaxUsageDays;
            DaysUsed = lic.CurrentUsageDays;

            Evaluation = lic.IsEvaluationLicense();
            EvaluationExpired = lic.IsEvaluationExpired();
            // An expired evaluation licence gets its own message, checked before the general
            // status check.
            if (lic.IsEvaluationLicense() && lic.IsEvaluationExpired())
            {
                _errorMsg = "Evaluation license has expired. Please contact support for a new license.";
                lic.Dispose();
                return false;
            }

            if (lic.Status != LogicNP.CryptoLicensing.LicenseStatus.Valid)
            {
                _errorMsg = "License validation failed. Status= " + (int)lic.Status + " Description=" +
                            lic.Status.ToString();
                lic.Dispose();
                return false;
            }

            HasUserData = lic.HasUserData;
            // With user data, the text is split on commas into host names. Without it, the trimmed
            // UserData value becomes the only entry.
            if (HasUserData)
            {
                UserData = lic.UserData;
                HostNames = UserData.Split(',');
            }
            else
            {
                HostNames = new string[1];
                HostNames[0] = lic.UserData.Trim();
            }

            // An entry in braces such as {license=250} is a setting, not a host. If its key is
            // license, it sets MaxUsers and blanks the entry. For example, hostA,{license=250}
            // gives the hosts hostA and an empty string, with 250 users, and this overrides the
            // licence's own user count.
            for (var i = 0; i < HostNames.Length; i++)
                if (HostNames[i].Trim().StartsWith("{"))
                {
                    var sXml = HostNames[i].Replace("{", "").Replace("}", "");
                    try
                    {
                        var allProps = sXml.Split('=');
                        if (allProps.Length == 2 && allProps[0].Equals("license", StringComparison.OrdinalIgnoreCase))
                        {
                            _maxUsers = allProps[1].ToInt32();
                            HostNames[i] = string.Empty;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception while reading the setting fails the whole parse, after the
                        // licence has been disposed.
                        _errorMsg =
                            "Evaluation license error host name split. Please contact support for a new license. Error:" +
                            ex.Message;
                        lic.Dispose();
                        return false;
                    }
                }

            lic.Dispose();

            return true;
        }


        /// <summary>
        /// Tries bin\site.lic first, then site.lic and site.txt in the application root, and parses
        /// the first file that has content. That parse result is returned without trying the
        /// remaining files.
        /// </summary>
        public bool ReadLicenseFile()
        {
            var rootPath = AppDomain.CurrentDomain.BaseDirectory;
            var siteLic = Path.Combine(rootPath + "bin\\", _fileName);
            try
            {
                var content = SyleLioTextFileUtility.ReadTextFile(siteLic);
                if (!content.IsNullOrEmpty())
                    return ParseLicenseFile(content);

                siteLic = Path.Combine(rootPath, _fileName);
                content = SyleLioTextFileUtility.ReadTextFile(siteLic);
                if (!content.IsNullOrEmpty())
                    return ParseLicenseFile(content);

                siteLic = Path.Combine(rootPath, _fileNameOld);
                content = SyleLioTextFileUtility.ReadTextFile(siteLic);
                if (!content.IsNullOrEmpty())
                    return ParseLicenseFile(content);

                _errorMsg = Util.GetSystemMessage("DalveVan.SyleLioMessages", @"LICENSE_FILE_NOT_FOUND_OR_EMPTY", out _);
                if (_errorMsg.IsNullOrEmpty()) _errorMsg = @"No license file found. Contact support";

                // The path appended to the message is the last one tried, which is the root
                // site.txt.
                _errorMsg = _errorMsg + @" " + siteLic;
                return false;
            }
            catch (Exception ex)
            {
                _errorMsg = "Exception " + ex.Message;
            }

            return false;
        }

        /// <summary>
        /// siteLic must not be null on entry, and it is replaced with the raw file text. Only
        /// bin\site.lic and the root site.txt are checked, and nothing is parsed.
        /// </summary>
        public bool ReadLicenseFileRaw(ref string siteLic)
        {
            if (siteLic == null) throw new ArgumentNullException("siteLic");

            var rootPath = AppDomain.CurrentDomain.BaseDirectory;
            var filename = Path.Combine(rootPath + "bin\\", _fileName);
            try
            {
                siteLic = SyleLioTextFileUtility.ReadTextFile(filename);
                if (!siteLic.IsNullOrEmpty()) return true;

                filename = Path.Combine(rootPath, _fileNameOld);
                siteLic = SyleLioTextFileUtility.ReadTextFile(filename);
                if (siteLic.IsNullOrEmpty())
                {
                    _errorMsg = Util.GetSystemMessage("DalveVan.SyleLioMessages", @"LICENSE_FILE_NOT_FOUND_OR_EMPTY", out _);
                    if (_errorMsg.IsNullOrEmpty()) _errorMsg = @"No license file found " + filename + @". Contact support.";

                    _errorMsg = _errorMsg + @" " + filename;
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                _errorMsg = ex.Message;
            }

            return false;
        }

        /// <summary>
        /// Parses the text first, which overwrites this object's licence properties, and writes
        /// only a valid licence. The file goes to site.lic in the application root, but
        /// ReadLicenseFile checks bin\site.lic before that location.
        /// </summary>
        public bool WriteLicenseFile(string siteLic)
        {
            try
            {
                if (!ParseLicenseFile(siteLic))
                {
                    // The parse error text is replaced by the LICENSE_FILE_INVALID message, or by
                    // the fallback text when that message is empty.
                    _errorMsg = Util.GetSystemMessage("DalveVan.SyleLioMessages", @"LICENSE_FILE_INVALID", out _);
                    if (_errorMsg.IsNullOrEmpty()) _errorMsg = "No license file found. Contact support";
                    return false;
                }

                // Any error text from WriteTextFile goes straight into _errorMsg.
                return SyleLioTextFileUtility.WriteTextFile(
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _fileName), siteLic, out _errorMsg);
            }
            catch (Exception ex)
            {
                _errorMsg = ex.Message;
            }

            return false;
        }
    }
}

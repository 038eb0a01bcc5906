/*
 * Builds a comma-separated true-up report that shows how many user-months a partner used beyond
 * its licensed user count, and the fee owed for them. GenerateReportData loads the partner's
 * users, works out prorated months for each row, and sorts the rows into existing, disabled and
 * new lists. Each list goes through AppendUserData, and AppendSummaryData adds the totals. The
 * _userCountIndex field holds the running row position between calls. The settings flags choose
 * which sections and columns appear.
 */
using DalveVan.Database;
using DalveVan.Extensions;
using DalveVan.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DalveVan.Services.TrueUpReport
{
    public class TrueUpReportService
    {
        /// <summary>
        /// Counts rows in the order they come back from the database. Only rows whose position is
        /// past maxUsersLicensed are billed, so that row order decides which users count as over
        /// the license.
        /// </summary>
        int _userCountIndex;

        /// <summary>
        /// Returns the report text, its length in characters, and a file name. The billing period
        /// is the 365 days that end on accountExpirationDate.
        /// </summary>
        public TrueUpReportData GenerateReportData(int partnerId, string partnerName, int maxUsersLicensed, DateTime accountExpirationDate, DalveVan.Models.TrueUpReportSettings settings)
        {
            // Reset on every call so that a reused service instance starts numbering from the
            // first user again.
            _userCountIndex = 0;
            TrueUpReportData data = new TrueUpReportData();
            StringBuilder reportData = new StringBuilder();

            DateTime reportDate = DateTime.Now;
            string reportDateText = reportDate.ToString("MM-dd-yyyy");

            DateTime startDate = accountExpirationDate.AddDays(-365);
            DateTime endDate = accountExpirationDate;

            string datesText = string.Format("{0:MM-dd-yyyy} to {1:MM-dd-yyyy}", startDate, endDate);

            // header
            reportData.AppendLine(data.Title);          
            reportData.AppendLine("Account:, " + partnerName);
            reportData.AppendLine("Period:, " + datesText);
            reportData.AppendLine("Report Date:, " + reportDateText);
            reportData.AppendLine(string.Empty);

            // get users
            InterfacePartnerUser interfacePartnerUser = new InterfacePartnerUser();
            DataSet partnerUsers = interfacePartnerUser.GetPartnerUsers(partnerId);

            List<DataRow> existingUsers = new List<DataRow>();
            List<DataRow> newUsers = new List<DataRow>();
            List<DataRow> disabledUsers = new List<DataRow>();
            int totalProratedMonths = 0;

            // add a column to hold the user prorated months calculations
            partnerUsers.Tables[0].Columns.Add("Prorated User Months");

            foreach (DataRow dr in partnerUsers.Tables[0].Rows)
            {
                dr.BeginEdit();

                // calculate the user prorated months
                DateTime createdDate = dr["Created Date"].ToDateTime();
                DateTime disabledDate = dr["Disabled Date"].ToDateTime();
                _userCountIndex++;

                // Counts calendar months from creation to expiration, including both ends, and
                // caps the count at 12. For example, created in March 2023 with expiration in
                // January 2024 gives |−12 + 3 − 1| = 10, plus 1, so 11.
                int userMonths = Math.Min((GetMonthDifference(createdDate, accountExpirationDate) + 1), 12);

                // A disabled date later than DateTime.MinValue marks the user as disabled.
                if (disabledDate > DateTime.MinValue)
                {
                    if (_userCountIndex > maxUsersLicensed)
                    {
                        if (userMonths > 0)
                        {
                            // A disabled user over the license is billed from creation to
                            // disabling instead, with no +1. For example, created in February and
                            // disabled in May of the same year gives 3.
                            userMonths = Math.Min(GetMonthDifference(createdDate, disabledDate), 12);
                        }
                        totalProratedMonths += userMonths;
                        dr["Prorated User Months"] = userMonths.ToString();
                    }
                    else
                    {
                        // Users within the licensed count get an empty cell and add nothing to the
                        // total.
                        dr["Prorated User Months"] = string.Empty;
                    }

                    // Commits the column value that was set during the edit started by BeginEdit.
                    dr.AcceptChanges();

                    disabledUsers.Add(dr);
                }
                else
                {
                    if (_userCountIndex > maxUsersLicensed)
                    {
                        totalProratedMonths += userMonths;
                        dr["Prorated User Months"] = userMonths.ToString();
                    }
                    else
                    {
                        dr["Prorated User Months"] = string.Empty;
                    }

                    dr.AcceptChanges();

                    // split the records between new and existing users
                    if (createdDate <= startDate)
                    {
                        existingUsers.Add(dr);
                    }
                    else if (createdDate > startDate)
                    {
                        newUsers.Add(dr);
                    }
                }
            }

            if (settings.IncludeExistingUsers)
            {
                reportData.AppendLine("Existing Users:");
                if (!existingUsers.Any())
                {
                    reportData.AppendLine("No existing users found.");
                }
                // Prints nothing for an empty list, so only the "No ... found" line shows under
                // the label.
                AppendUserData(settings, reportData, existingUsers);
                reportData.AppendLine(string.Empty);
            }

            if (settings.IncludeDisabledUsers)
            {
                reportData.AppendLine("Disabled Users:");
                if (!disabledUsers.Any())
                {
                    reportData.AppendLine("No disabled users found.");
                }
                AppendUserData(settings, reportData, disabledUsers);
                reportData.AppendLine(string.Empty);
            }

            if (settings.IncludeNewUsers)
            {
                reportData.AppendLine("New Users:");
                if (!newUsers.Any())
                {
                    reportData.AppendLine("No new users found.");
                }
                AppendUserData(settings, reportData, newUsers);
                reportData.AppendLine(string.Empty);
            }

            // summary
            AppendSummaryData(settings, reportData, totalProratedMonths);

            // generate
            data.ContentLength = reportData.Length;
            data.Content = reportData.ToString();
            // The partner name and the report date are placed in the file name as they are.
            data.FileName = "PelreZa_True-up_Report_" + partnerName + "_" + reportDateText + ".csv";

            return data;
        }
        
        /// <summary>
        /// Joins values with ", ". While the text is still empty, the new value becomes the whole
        /// text with no separator in front.
        /// </summary>
        void Append(ref string existingText, string newText)
        {
            // prepend with comma if there is existing text
            existingText = existingText.Length > 0 ? $"{existingText}, {newText}" : newText;
        }

        /// <summary>
        /// Counts the enabled columns and adds count − 1 separators before each summary label so
        /// that it lines up under the last column. For example, 3 columns give ", , " and the label
        /// falls in the third column. With 0 or 1 columns, no separators are added.
        /// </summary>
        void AppendSummaryData(TrueUpReportSettings settings, StringBuilder sb, int totalProratedMonths)
        {
            int count = (settings.IncludeCreatedDate == true ? 1 : 0) + (settings.IncludeDisabledDate == true ? 1 : 0) +
                (settings.IncludeLastLoginDate == true ? 1 : 0) + (settings.IncludeLoginName == true ? 1 : 0) +
                (settings.IncludeProratedMonths == true ? 1 : 0) + (settings.IncludeUsername == true ? 1 : 0) + 
                (settings.IncludeUserRole == true ? 1 : 0);

            string additionalCommasForOffset = string.Empty;

            for (int index = 0; index < count - 1; index++)
            {
                additionalCommasForOffset += ", ";
            }

            // The fee is the billed months times the monthly fee. For example, 14 months at 5.00
            // gives 70.00.
            decimal trueUpFeeTotal = totalProratedMonths * settings.MonthlyFee;

            sb.AppendLine(string.Format("{0}User - months added over the paid license count: {1}", additionalCommasForOffset, totalProratedMonths));
            // The {1:C} format writes the amount as currency in the current culture.
            sb.AppendLine(string.Format("{0}Current monthly subscription rate: {1:C}", additionalCommasForOffset, settings.MonthlyFee));

            sb.AppendLine(string.Format("{0}Total True-up Fees for previous period: {1:C}", additionalCommasForOffset, trueUpFeeTotal));
        }

        /// <summary>
        /// Writes a header row and then one row per user. The if-blocks for the header and for the
        /// data must stay in the same order, or values will fall under the wrong headings.
        /// </summary>
        void AppendUserData(TrueUpReportSettings settings, StringBuilder sb, List<DataRow> users)
        {
            if (!users.Any())
            {
                return;
            }

            string header = string.Empty;

            if (settings.IncludeLoginName)
            {
                Append(ref header, "Login Name");
            }
            if (settings.IncludeUserRole)
            {
                Append(ref header, "User Role");
            }
            if (settings.IncludeCreatedDate)
            {
                Append(ref header, "Created Date");
            }
            if (settings.IncludeLastLoginDate)
            {
                Append(ref header, "Last Login Date");
            }
            if (settings.IncludeUsername)
            {
                Append(ref header, "Username");
            }
            if (settings.IncludeDisabledDate)
            {
                Append(ref header, "Disabled Date");
            }
            if (settings.IncludeProratedMonths)
            {
                Append(ref header, "Prorated User Months");
            }

            sb.AppendLine(header);

            // user data

            foreach (DataRow dr in users)
            {
                string line = string.Empty;

                if (settings.IncludeLoginName)
                {
                    Append(ref line, dr["Login Name"].ToString());
                }
                if (settings.IncludeUserRole)
                {
                    // Turns the "Admin Privilege" code into a readable role name through
                    // GetUserRoleName.
                    Append(ref line, GetUserRoleName(dr["Admin Privilege"].ToString()));
                }
                if (settings.IncludeCreatedDate)
                {
                    DateTime createdDate = dr["Created Date"].ToDateTime();
                    // Dates are written with DateTime.ToString(), which uses the current culture's
                    // format.
                    Append(ref line, createdDate.ToString());
                }
                if (settings.IncludeLastLoginDate)
                {
                    DateTime? lastLoginDate = dr["Last Login Date"].ToNullableDateTime();
                    // A missing last-login date is written as an empty cell.
                    Append(ref line, lastLoginDate?.ToString() ?? string.Empty);
                }
                if (settings.IncludeUsername)
                {
                    Append(ref line, string.Format("{0} {1}", dr["First Name"], dr["Last Name"]));
                }
                if (settings.IncludeDisabledDate)
                {
                    DateTime? disabledDate = dr["Disabled Date"].ToNullableDateTime();
                    Append(ref line, disabledDate?.ToString() ?? string.Empty);
                }
                if (settings.IncludeProratedMonths)
                {
                    Append(ref line, dr["Prorated User Months"].ToString());
                }

                sb.AppendLine(line);
            }
        }

        /// <summary>
        /// Counts the calendar months between the two dates, ignoring the day of the month, and
        /// returns the absolute value. So the order of the arguments does not matter, and January
        /// 31 to February 1 counts as 1.
        /// </summary>
        private static int GetMonthDifference(DateTime startDate, DateTime endDate)
        {
            int monthsApart = Math.Abs((12 * (startDate.Year - endDate.Year)) + startDate.Month - endDate.Month);
            return monthsApart;
        }

        /// <summary>
        /// Compares the code without regard to case. An unrecognised or empty code gives an empty
        /// string.
        /// </summary>
        private string GetUserRoleName(string userRole)
        {
            if (string.Equals(userRole, "S", StringComparison.OrdinalIgnoreCase) )
            {
                return "Super Administrator";
            }
            else if (string.Equals(userRole, "Y", StringComparison.OrdinalIgnoreCase))
            {
                return "Administrator";
            }
            else if (string.Equals(userRole, "N", StringComparison.OrdinalIgnoreCase))
            {
                return "User - No portal access";
            }
            else if (string.Equals(userRole, "3", StringComparison.OrdinalIgnoreCase))
            {
                return "Help Desk";
            }

            return string.Empty;
        }

    }

}

/*
 * Collects one result row per imported user or device in a single table. The table is named after
 * the import type and is used to show or report the outcome of a bulk import.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
namespace DalveVan.Utility
{
    public class ImportResults : DataSet
    {
        public enum ImportResultsType { ImportUsers, ImportDevices };
        private ImportResultsType _importType;
        public ImportResultsType ImportType
        {
            // Setting the type renames table 0. Until then, the table carries the name of the
            // enum's default value, ImportUsers.
            set { _importType = value; Tables[0].TableName = _importType.ToString(); }
        }

        public ImportResults()
        {
            Tables.Add(_importType.ToString());
            Tables[0].Columns.Add("Results");
            Tables[0].Columns.Add("PartnerUserId");
            Tables[0].Columns.Add("PartnerUser");
            Tables[0].Columns.Add("DeviceId");
            Tables[0].Columns.Add("SerialNumber");
            Tables[0].Columns.Add("Message");
			Tables[0].Columns.Add("NotificationMessage");
            Tables[0].TableName = _importType.ToString();
        }
        /// <summary>
        /// Ids are stored as text because the columns are untyped. NotificationMessage starts empty
        /// so that updateRowMessage can append to it. The method always returns true.
        /// </summary>
        public bool addRow(String Results, int nPartnerUserId, String PartnerUser, int nDeviceId, String SerialNumber, String Message)
        {
			DataRow curRow = Tables[0].NewRow();
			curRow["Results"] = Results;
			curRow["PartnerUserId"] = nPartnerUserId.ToString();
			curRow["PartnerUser"] = PartnerUser;
			curRow["DeviceId"] = nDeviceId.ToString();
			curRow["SerialNumber"] = SerialNumber;
			curRow["Message"] = Message;
			curRow["NotificationMessage"] = "";
			Tables[0].Rows.Add(curRow);

			return true;
        }

		public bool updateRowMessage(int nRow, String Message)
		{
			if (nRow < 0 || nRow >= Tables[0].Rows.Count) return false;
			DataRow curRow = Tables[0].Rows[nRow];
			curRow.BeginEdit();
			// Each message is appended with a trailing space, so "A" then "B" gives "A B ".
			// AcceptChanges then commits the row so it is no longer marked as modified.
			curRow["NotificationMessage"] = (curRow["NotificationMessage"]?.ToString() ?? "") + Message + " ";
			curRow.AcceptChanges();	
			return true;
		}
    }
}

using System;
using System.Collections.Generic;
using DalveVan.Constants;
using DalveVan.Domain.Common.Entities;
using DalveVan.Extensions;

namespace DalveVan.Domain.Tenant.Entities
{
    public class ApiAccessControlKey : AuditableEntity
    {
		
		public ApiAccessControlKey(int id, int tenantId, string description, string login, string key, string accessRights, DateTime? lastUsed)
		{
			this.Id = id;
			this.TenantId = tenantId;
			this.Description = description;
			this.Login = login;
			this.Key = key;
			this.AccessRights = accessRights;
			this.LastUsed = lastUsed;
		}

		public IEnumerable<ApiPermission> ApiPermissions
		{
			get
			{
				var retVal = new List<ApiPermission>();
				if (this.AccessRights.IsNullOrEmpty()) return retVal;
				var sa = this.AccessRights.Split(';');
				foreach (var s in sa)
				{
					retVal.Add(ApiPermission.Find(s.ToInt32()));
				}

				return retVal;
			}
		}


		/// <summary>
		/// Gets the API permissions delimited by ';'
		/// </summary>
		public string AccessRights { get; private set; }

        public string Description { get; private set; }

        public DateTime? LastUsed { get; private set; }

		/// <summary>
		/// Gets the API key value
		/// </summary>
		public string Key { get; private set; }

		/// <summary>
		/// Gets the API login
		/// </summary>
		public string Login { get; private set; }

        /// <summary>
        /// Gets the reference column to TablePartner id Column
        /// </summary>
        public int TenantId { get; private set; }
    }
}

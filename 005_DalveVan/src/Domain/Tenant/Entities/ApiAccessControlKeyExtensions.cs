/*
 * Filters API access keys down to those whose permissions include every required permission,
 * returning them in a new list.
 */
using System.Collections.Generic;
using System.Linq;
using DalveVan.Constants;

namespace DalveVan.Domain.Tenant.Entities
{
	public static class ApiAccessControlKeyExtensions
	{
		public static IEnumerable<ApiAccessControlKey> Filter(this IEnumerable<ApiAccessControlKey> items, IEnumerable<ApiPermission> requiredApiPermissionTypes)
		{
			var retVal = new List<ApiAccessControlKey>();
			foreach (var item in items)
			{
				// Except leaves the required permissions this key lacks, so an empty requirement
				// set keeps every key.
				var excepts = requiredApiPermissionTypes.Except(item.ApiPermissions);
				if (!excepts.Any())
				{
					retVal.Add(item);
				}
			}
			return retVal;
		}
	}

}

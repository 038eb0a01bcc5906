/*
 * Translates between administrator roles and the one-character privilege codes stored on partner
 * user records, and answers single-role questions about a user. Every IsUser check goes through
 * GetAdminRole(TablePartnerUser), so a change to its code table changes all of them. The string
 * overload wraps a raw code in a temporary record so that it uses the same table.
 */
using System;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Extensions;

namespace DalveVan.Utility;

public static class SyleLioUserRoleUtility
{
    /// <summary>
    /// Codes written here must stay readable by GetAdminRole. HelpDeskManager is always written as
    /// "2", so a stored "4" that is read and saved again becomes "2".
    /// </summary>
    public static string ConvertAdminRoleToAdminPriv(AdminRoleEnum role)
    {
        return role switch
        {
            AdminRoleEnum.SuperAdministrator => "S",
            AdminRoleEnum.Administrator => "Y",
            AdminRoleEnum.HelpDeskManager => "2",
            AdminRoleEnum.UserManager => "1",
            AdminRoleEnum.HelpDeskSupport => "3",
            AdminRoleEnum.None => "N",
            _ => "N"
        };
    }

    public static AdminRoleEnum GetAdminRole(string rawRole)
    {
        // Only AdminPrivilege is set on the temporary record, so the result depends on that code
        // alone.
        return GetAdminRole(new TablePartnerUser { AdminPrivilege = rawRole });
    }

    public static AdminRoleEnum GetAdminRole(this TablePartnerUser partnerUser)
    {
        if (partnerUser == null || partnerUser.AdminPrivilege.IsNullOrEmpty()) return AdminRoleEnum.None;

        switch (partnerUser.AdminPrivilege)
        {
            case "Y":
                return AdminRoleEnum.Administrator;
            case "1":
                return AdminRoleEnum.UserManager;
            case "2":
                return AdminRoleEnum.HelpDeskManager;
            case "3":
                return AdminRoleEnum.HelpDeskSupport;
            case "4":
                return AdminRoleEnum.HelpDeskManager;
            case "S":
                return AdminRoleEnum.SuperAdministrator;
        }

        // This line is reached only when AdminPrivilege holds a code that is not in the table
        // above. The super-administrator field is then checked against "Y", ignoring case, and any
        // other value gives None.
        if (partnerUser.SuperAdminPrivilege.IsNullOrEmpty()) return AdminRoleEnum.None;

        return partnerUser.SuperAdminPrivilege.Equals("Y", StringComparison.OrdinalIgnoreCase)
            ? AdminRoleEnum.SuperAdministrator
            : AdminRoleEnum.None;
    }

    public static AdminRoleEnum[] GetAdminRoleApplicationOwnerList()
    {
        // The result is Administrator, SuperAdministrator, UserManager. The first two entries are
        // copied from GetAdminRoleList, so reordering that list also reorders this one.
        AdminRoleEnum[] roleList = new AdminRoleEnum[3];
        Array.Copy(GetAdminRoleList(), 0, roleList, 0, 2);
        roleList[2] = AdminRoleEnum.UserManager;
        return roleList;
    }

    public static AdminRoleEnum[] GetAdminRoleList()
    {
        return new AdminRoleEnum[2]
        {
            AdminRoleEnum.Administrator,
            AdminRoleEnum.SuperAdministrator
        };
    }

    public static bool IsUserAdmin(this TablePartnerUser partnerUser)
    {
        return GetAdminRole(partnerUser) == AdminRoleEnum.Administrator;
    }

    public static bool IsUserHelpDeskManager(TablePartnerUser partnerUser)
    {
        return GetAdminRole(partnerUser) == AdminRoleEnum.HelpDeskManager;
    }

    public static bool IsUserHelpDeskSupport(TablePartnerUser partnerUser)
    {
        return GetAdminRole(partnerUser) == AdminRoleEnum.HelpDeskSupport;
    }

    public static bool IsUserSuperAdmin(this TablePartnerUser partnerUser)
    {
        return GetAdminRole(partnerUser) == AdminRoleEnum.SuperAdministrator;
    }
}

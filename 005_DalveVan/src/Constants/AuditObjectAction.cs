/*
 * Defines four fixed object actions, Add, Update, Delete and View, with Ids 0 to 3 that only this
 * class can create. Find maps an Id back to its instance by searching All and returns null for any
 * other Id.
 */
using System.Linq;

namespace DalveVan.Constants;

   public sealed class AuditObjectAction
    {
        public static readonly AuditObjectAction Add = new AuditObjectAction(0, "Add");
        public static readonly AuditObjectAction Delete = new AuditObjectAction(2, "Delete");
        public static readonly AuditObjectAction Update = new AuditObjectAction(1, "Update");
        public static readonly AuditObjectAction View = new AuditObjectAction(3, "View");

        public static readonly AuditObjectAction[] All = { Add, Update, Delete, View };

        private AuditObjectAction(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public static AuditObjectAction Find(int id)
        {
            return All.SingleOrDefault(auditObjectAction => auditObjectAction.Id == id);
        }

        public int Id { get; }

        public string Name { get; }
    }

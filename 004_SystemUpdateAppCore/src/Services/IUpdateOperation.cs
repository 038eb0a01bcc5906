using SystemUpdateAppCore.Models;

namespace SystemUpdateAppCore.Services
{
    /// <summary>
    /// Represents an update operation that can be executed and potentially rolled back
    /// </summary>
    public interface IUpdateOperation
    {
        /// <summary>
        /// Preview mode and the folder paths come from the context, and progress may be null.
        /// </summary>
        Task<bool> ExecuteAsync(UpdateContext context, IProgress<ProgressInfo> progress = null);
        /// <summary>
        /// Uses the backup path, folders and step list recorded in OperationState while the
        /// operation ran.
        /// </summary>
        Task<bool> RollbackAsync(OperationState state);
        string OperationName { get; }
        SystemUpdateOptions UpdateType { get; }
    }
}

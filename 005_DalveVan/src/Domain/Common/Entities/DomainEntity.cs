namespace DalveVan.Domain.Common.Entities
{
    /// <summary>
    /// Base entity with an identifier
    /// </summary>
    public abstract class DomainEntity
    {
        public int Id { get; set; }
    }
}

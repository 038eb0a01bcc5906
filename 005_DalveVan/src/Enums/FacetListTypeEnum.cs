/*
 * Two facet list kinds, U2F and UAF, numbered 0 and 1.
 */
namespace DalveVan.Enums
{
    public enum FacetListTypeEnum
    {
        U2F,

        UAF
    }
}

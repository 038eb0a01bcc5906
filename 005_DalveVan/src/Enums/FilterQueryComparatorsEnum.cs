/*
 * Comparison kinds for a filter query; None is the zero default.
 */
namespace DalveVan.Enums
{
    public enum FilterQueryComparatorsEnum
    {
        None,

        Contains,

        BeginsWith,

        Is
    }
}

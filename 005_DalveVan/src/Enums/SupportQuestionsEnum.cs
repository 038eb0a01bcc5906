/*
 * Support request categories, implicitly numbered 0 to 4 in declared order.
 */
namespace DalveVan.Enums
{
    public enum SupportQuestionsEnum
    {
        HowTo,

        SystemProblem,

        MajorSystemProblem,

        GeneralQuestion,

        TalkToAcountRep
    }
}

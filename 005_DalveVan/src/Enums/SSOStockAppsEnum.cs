/*
 * Catalog of preset SSO applications numbered 0 to 64 in sequence, with Custom at -1 and
 * GenericStock set apart at 99999.
 */
namespace DalveVan.Enums
{
    public enum SSOStockAppsEnum
    {
        /// <summary>
        /// Custom is -1, so the zero default is GoogleApps rather than Custom, and an unset field
        /// reads as GoogleApps.
        /// </summary>
        Custom = -1,
        GoogleApps = 0,
        GoogleGMail = 1,
        GoogleDocs = 2,
        GoogleCalendar = 3,
        SalesForce = 4,
        ZenDesk = 5,
        SugarCRM = 6,
        WebEx = 7,
        ShareFiles = 8,
        Accellion = 9,
        /// <summary>
        /// The JIRA entries are split by host OS into 10 and 11.
        /// </summary>
        AtlassianJIRAWindows = 10,
        AtlassianJIRALinux = 11,
        AtTask = 12,
        BambooHR = 13,
        BigMachines = 14,
        Box = 15,
        CentralDesktop = 16,
        Concur = 17,
        Coupa = 18,
        Drupal = 19,
        Druva = 20,
        EchoSign = 21,
        Egnyte = 22,
        Innotas = 23,
        ITRP = 24,
        Jobvite = 25,
        Joomla = 26,
        KnowledgeTree = 27,
        LiquidFiles = 28,
        LogMeInRescue = 29,
        LotusLive = 30,
        Marketo = 31,
        Moodle2 = 32,
        AsureSpaceMeetingRoomManager = 33,
        MicrosoftOffice365 = 34,
        NetSuite = 35,
        NewRelic = 36,
        OpenAir = 37,
        Parature = 38,
        Postini = 39,
        Rally = 40,
        RemedyForce = 41,
        Replicon = 42,
        RightScale = 43,
        SAManage = 44,
        SDElements = 45,
        ServiceDeskPlus = 46,
        ShiftPlanning = 47,
        SpringCM = 48,
        SuccessFactors = 49,
        Syncplicity = 50,
        TeamSeer = 51,
        TheResumator = 52,
        TimeOffManager = 53,
        TRACT = 54,
        WebFilings = 55,
        WordPress = 56,
        Workday = 57,
        Yammer = 58,
        YouSendit = 59,
        ZenApps = 60,
        Zoho = 61,
        Slack = 62,
        Trello = 63,
        Discourse = 64,
        /// <summary>
        /// At 99999, GenericStock leaves room for new stock apps to take 65 and up after Discourse
        /// without reusing its value.
        /// </summary>
        GenericStock = 99999
    }
}

namespace DiceClient {
    /// <summary>
    /// Values 500 and up and 1000 and up are separate blocks from the first four, so new entries
    /// should go into the matching block.
    /// </summary>
    public enum ePublisher
    {
        DEFAULT = 0,            // 프로젝트 세팅 제작용
        QQ_HALL = 1,            // QQHALL 웹 게임
        GOOGLE_APPLE = 2,       // 구글/ 애플
        QUICKSDK = 3,           // QUICK SDK
        Test_ch = 500,
        Test_ko = 501,
        Tencent = 1000,         // 틴센 - n transfer
        GooglePlayStore = 1001, // 구글 - n transfer
    }
}

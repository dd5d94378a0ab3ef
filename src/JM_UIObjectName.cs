    /// <summary>
    /// Holds the string constants used as keys in JM_UIObjectLoadPath.PathData and, through
    /// GetUIObjectByName, in JM_UIObjectManager's pack table. The string values, not the
    /// identifiers, are what get stored and compared, and they often differ: LoadingPanle is
    /// "loading" and UserExpressAdress is "GetShopPath". The values are all distinct; two equal
    /// values would make AddPath keep only the first path registered for them.
    /// </summary>
    public class JM_UIObjectName
    {
        public const string ModelIcoPrefba = "ModuleIcoPrefba";
        public const string ModuleTitleNameTextprefba = "ModuleTitleNameTextprefba";
        public const string ModelNameSelectButton = "ModelName_SelectButton";

        /// <summary>
        /// TrainCarriageAnimation, TrainHeadAnimation, TrainCarrigeBG, PrimaryScence and
        /// PreschoolCourseQuestionitem act only as base keys. LoadAllpath registers them with a
        /// number appended and gives the bare value no path, so GetUIObjectByName with the bare
        /// value throws.
        /// </summary>
        public const string TrainCarriageAnimation = "TrainCarriageAnimation";
        public const string TrainHeadAnimation = "TrainHeadAnimation";

        public const string ModuleMarkButton = "ModPosition_Button";
        public const string ThemeIntroduceName = "ThemeIntroduce";

        public const string CourseChoosebutton = "Course_Choosebutton";
        public const string ThemeChoosebutton = "Theme_Choosebutton";

        public const string EndEffect = "EndEffect";

        public const string NetPostPrefab = "NetPost";

        public const string LoadingPanle = "loading";
        /// <summary>
        /// This value doubles as the built-table marker that LoadAllpath tests, so it must stay
        /// registered there.
        /// </summary>
        public const string Scence3D = "ScenceGarden";

        public const string LoginAnim = "CurtainLogin";
        public const string LoginSucceedPanelPrefabPath = "LoginSucceedPanelPrefabPath";
        public const string LoginMainPanelPrefabPath = "LoginMainPanelPrefabPath";
        public const string LoginPanelPrefabPath = "LoginPanel";
        public const string LoginRegisterPanelPrefabPath = "RegisterPanel";
        public const string LoginGiftPanelPrefabPath = "GiftPanel";
        public const string LoginModifiInforPanelPrefabPath = "ModificationInformationPanel";
        public const string LoginModifiPWDPanelPrefabPath = "ModificationPasswordPanel";

        /// <summary>
        /// The pay keys start in lower case, "payCourse" and "payCredit". Dictionary lookups are
        /// case-sensitive, so "PayCourse" would not find them.
        /// </summary>
        public const string PayCourse = "payCourse";
        public const string PayCredit = "payCredit";
        public const string PayVip = "PayVipPanle";
        public const string PayvipItem = "ViptypeItem";
        public const string PayCreditItem = "CreditItem";
        public const string PayPanle = "ChoosePayType";
        public const string ShopIntroduce = "ShopIntroduce";
        public const string SetPanlePrefba = "SetPanlepfefab";
        public const string SuggestionPfefba = "SuggestionPfefba";
        public const string SharePanle = "sharepanle";

        #region 动画组件名称
        /// <summary>
        /// Character animation keys; LoadAllpath maps each one to a path under
        /// Prefab/AnimController.
        /// </summary>
        public const string Anim_jimmy = "jimmy";
        public const string Anim_xiaomei = "xiaomei";
        public const string Anim_henzai = "henzai";
        public const string Anim_xiaonuo = "xiaonuo";
        #endregion
        public const string PreschoolCourseQuestionitem = "PreschoolCourseQuestionitem";
        public const string ExitPanel = "ExitPanel";

        public const string PrimaryScence = "PrimaryScence";
        public const string levelChenge = "levelChenge";
        public const string TrainCarrigeBG = "TrainCarrigeBG";
        public const string SignPanle = "SignPanle";
        public const string SignStarEffect = "eff_star";
        public const string SignEffday = "eff_signday";
        public const string SignEffWeek = "eff_signweek";
        public const string SignStarIco = "SignStarIco";

        public const string ShopPanel = "ShopPanel";
        public const string ShopItem = "ShopItem";
        public const string RenewPanle = "RenewPanle";
        public const string RenewItemPferb = "RenewItemPferb";
        public const string UserExpressAdress = "GetShopPath";

        public const string OrderDetailprefba = "OrderDetailprefba";
        public const string OrderPanle = "OrderPanle";
        public const string OrderItemPrefb = "OrderItemPrefb";
        public const string OrderExpressDetialPrefb = "OrderExpressDetialPrefb";
        public const string OrderExpressItemScript = "OrderExpressItemScript";

        public const string StarChange = "StarChangePanle";
        public const string AntiKids = "AntiKids";
    }

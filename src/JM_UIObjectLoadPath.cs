/*
 * Builds a process-wide lookup from short UI keys, taken from JM_UIObjectName, to resource path
 * strings, which JM_UIObjectManager.GetUIObjectByName passes to its object packs. LoadAllpath
 * fills the table once through AddPath. The manager indexes PathData directly, so LoadAllpath has
 * to run before any name lookup, or the indexer throws KeyNotFoundException. Some entries are
 * families keyed by a base name plus a number, such as question styles and per-level scene pieces.
 */
using UnityEngine;
using System.Collections.Generic;


   
    /// <summary>
    /// Shared through Singleton&lt;JM_UIObjectLoadPath&gt;.Instance; the table lives as long as
    /// that instance, and nothing here ever clears it.
    /// </summary>
    public class JM_UIObjectLoadPath : Singleton<JM_UIObjectLoadPath>
    {
        /// <summary>
        /// Public and mutable, key to path. If anything adds JM_UIObjectName.Scence3D here before
        /// LoadAllpath runs, LoadAllpath skips every one of its registrations.
        /// </summary>
        public Dictionary<string, string> PathData = new Dictionary<string, string>();

        /// <summary>
        /// The public parameterless constructor satisfies the new() constraint of Singleton, which
        /// builds the shared instance through it.
        /// </summary>
        public JM_UIObjectLoadPath()
        {

        }

        public void LoadAllpath()
        {
            // Scence3D serves as the marker that the table is already built, so repeated calls
            // return at once. It is the first key registered below, so its presence alone is taken
            // to mean the rest are there.
            if (PathData.ContainsKey(JM_UIObjectName.Scence3D))
                return;

            AddPath(JM_UIObjectName.Scence3D, "Prefab/UI/3DScence/ScenceGarden");
            AddPath(JM_UIObjectName.ModelIcoPrefba, "Prefab/UI/ModuleIcoPrefba");
            AddPath(JM_UIObjectName.ModuleTitleNameTextprefba, "Prefab/UI/ModuleTitleNameTextprefba");
            AddPath(JM_UIObjectName.ModelNameSelectButton, "Prefab/UI/ModelName_SelectButton");
            AddPath(JM_UIObjectName.CourseChoosebutton, "Prefab/UI/Course_Choosebutton");
            AddPath(JM_UIObjectName.ThemeChoosebutton, "Prefab/UI/Theme_Choosebutton");
            AddPath(JM_UIObjectName.ModuleMarkButton, "Prefab/UI/ModPosition_Button");
            AddPath(JM_UIObjectName.EndEffect, "Prefab/Effects/EndEffect");
            AddPath(JM_UIObjectName.NetPostPrefab , "Prefab/Model/NetPost");
            AddPath(JM_UIObjectName.ThemeIntroduceName , "Prefab/UI/ThemeIntroduce");
            AddPath(JM_UIObjectName.LoadingPanle , "Prefab/UI/loading/Loading");
            AddPath(JM_UIObjectName.levelChenge , "Prefab/UI/LevelChenge/levelChenge");

            AddPath(JM_UIObjectName.LoginAnim , "Prefab/UI/LoginSystem/CurtainLogin");
            AddPath(JM_UIObjectName.LoginSucceedPanelPrefabPath , "Prefab/UI/LoginSystem/LoginSucceedPanel");
            AddPath(JM_UIObjectName.LoginMainPanelPrefabPath , "Prefab/UI/LoginSystem/MainPanel");
            AddPath(JM_UIObjectName.LoginPanelPrefabPath , "Prefab/UI/LoginSystem/LoginPanel");
            AddPath(JM_UIObjectName.LoginRegisterPanelPrefabPath , "Prefab/UI/LoginSystem/RegisterPanel");
            AddPath(JM_UIObjectName.LoginGiftPanelPrefabPath , "Prefab/UI/LoginSystem/GiftPanel");
            AddPath(JM_UIObjectName.LoginModifiInforPanelPrefabPath , "Prefab/UI/LoginSystem/ModificationInformationPanel");
            AddPath(JM_UIObjectName.LoginModifiPWDPanelPrefabPath, "Prefab/UI/LoginSystem/ModificationPasswordPanel");

            AddPath(JM_UIObjectName.PayCourse, "Prefab/UI/Pay/PayCoursePrefab");
            AddPath(JM_UIObjectName.PayCredit, "Prefab/UI/Pay/PayCreditPanle");
            AddPath(JM_UIObjectName.PayVip, "Prefab/UI/Pay/PayVipPanle");
            AddPath(JM_UIObjectName.PayvipItem, "Prefab/UI/Pay/ViptypeItem");
            AddPath(JM_UIObjectName.PayPanle, "Prefab/UI/shop/ChoosePayType");
            AddPath(JM_UIObjectName.PayCreditItem, "Prefab/UI/Pay/CreditItem");
            AddPath(JM_UIObjectName.ShopIntroduce , "Prefab/UI/shop/PayIntroducePrefab");

            AddPath(JM_UIObjectName.SetPanlePrefba, "Prefab/UI/Set/SetPanlepfefab");
            AddPath(JM_UIObjectName.SuggestionPfefba, "Prefab/UI/Suggestion/SuggestionPfefba");
            AddPath(JM_UIObjectName.SharePanle, "Prefab/UI/share/SharePanle");

            #region AnimController
            // Animation controller entries use the plain character keys; for example, Anim_jimmy
            // is the key "jimmy".
            AddPath(JM_UIObjectName.Anim_jimmy, "Prefab/AnimController/jimmy");
            AddPath(JM_UIObjectName.Anim_henzai, "Prefab/AnimController/henzai");
            AddPath(JM_UIObjectName.Anim_xiaomei, "Prefab/AnimController/xiaomei");
            AddPath(JM_UIObjectName.Anim_xiaonuo, "Prefab/AnimController/xiaonuo");
            #endregion


            AddPath(JM_UIObjectName.ExitPanel , "Prefab/UI/Exit/ExitPanel");
            // Numbered variants join the base key and an int by string concatenation:
            // PreschoolCourseQuestionitem + 1 gives the key "PreschoolCourseQuestionitem1", so a
            // caller must append the same number to find the path.
            AddPath(JM_UIObjectName.PreschoolCourseQuestionitem + 1, "Prefab/UI/QuesPreschoolCourseQuestionitem/QuestionStyle1");
            AddPath(JM_UIObjectName.PreschoolCourseQuestionitem + 2, "Prefab/UI/QuesPreschoolCourseQuestionitem/QuestionStyle2");
            AddPath(JM_UIObjectName.PreschoolCourseQuestionitem + 3, "Prefab/UI/QuesPreschoolCourseQuestionitem/QuestionStyle3");

            // Per-level entries follow the same pattern: PrimaryScence + 2 yields
            // "PrimaryScence2". Each level number from 1 to 3 registers four keys: scene, carriage
            // background, carriage animation and head animation.
            AddPath(JM_UIObjectName.PrimaryScence + 1, "Prefab/UI/LevelDifference/1/PrimaryScence");
            AddPath(JM_UIObjectName.TrainCarrigeBG + 1, "Prefab/UI/LevelDifference/1/TrainCarriageBG");
            AddPath(JM_UIObjectName.TrainCarriageAnimation + 1, "Prefab/UI/LevelDifference/1/TrainCarriageAnimation");
            AddPath(JM_UIObjectName.TrainHeadAnimation + 1, "Prefab/UI/LevelDifference/1/TrainHeadAnimation");

            AddPath(JM_UIObjectName.PrimaryScence + 2, "Prefab/UI/LevelDifference/2/PrimaryScence");
            AddPath(JM_UIObjectName.TrainCarrigeBG + 2, "Prefab/UI/LevelDifference/2/TrainCarriageBG");
            AddPath(JM_UIObjectName.TrainCarriageAnimation + 2, "Prefab/UI/LevelDifference/2/TrainCarriageAnimation");
            AddPath(JM_UIObjectName.TrainHeadAnimation + 2, "Prefab/UI/LevelDifference/2/TrainHeadAnimation");

            AddPath(JM_UIObjectName.PrimaryScence + 3, "Prefab/UI/LevelDifference/2/PrimaryScence");
            AddPath(JM_UIObjectName.TrainCarrigeBG + 3, "Prefab/UI/LevelDifference/2/TrainCarriageBG");
            AddPath(JM_UIObjectName.TrainCarriageAnimation + 3, "Prefab/UI/LevelDifference/2/TrainCarriageAnimation");
            AddPath(JM_UIObjectName.TrainHeadAnimation + 3, "Prefab/UI/LevelDifference/2/TrainHeadAnimation");

            AddPath(JM_UIObjectName.SignPanle, "Prefab/UI/Sign/SignInPanle");
            AddPath(JM_UIObjectName.SignStarEffect, "Prefab/UI/Sign/eff_star");
            AddPath(JM_UIObjectName.SignEffday, "Prefab/UI/Sign/eff_signday");
            AddPath(JM_UIObjectName.SignEffWeek, "Prefab/UI/Sign/eff_signweek");
            AddPath(JM_UIObjectName.SignStarIco, "Prefab/UI/Sign/SignStarIco");

            AddPath(JM_UIObjectName.ShopPanel , "Prefab/UI/shop/ShopPanle");
            AddPath(JM_UIObjectName.RenewPanle, "Prefab/UI/shop/Renewpanle");
            AddPath(JM_UIObjectName.RenewItemPferb, "Prefab/UI/shop/RenewItemPrefb");
            AddPath(JM_UIObjectName.ShopItem, "Prefab/UI/shop/ShopItem");
            AddPath(JM_UIObjectName.UserExpressAdress, "Prefab/UI/shop/GetShopPath");

            AddPath(JM_UIObjectName.OrderDetailprefba, "Prefab/UI/shop/OrderDetailPrefab");
            AddPath(JM_UIObjectName.OrderPanle, "Prefab/UI/shop/OrderPanel");
            AddPath(JM_UIObjectName.OrderItemPrefb, "Prefab/UI/shop/OrderItemScript");
            AddPath(JM_UIObjectName.OrderExpressDetialPrefb, "Prefab/UI/shop/OrderExpressDetialPrefb");
            AddPath(JM_UIObjectName.OrderExpressItemScript, "Prefab/UI/shop/OrderExpressItemScript");

            AddPath(JM_UIObjectName.StarChange, "Prefab/UI/StarChange/StarChangePanle");
            AddPath(JM_UIObjectName.AntiKids, "Prefab/UI/Pay/AntiKids");
        }

        /// <summary>
        /// First registration wins. An existing key is left as it was rather than letting
        /// Dictionary.Add throw, so a second AddPath with the same key and another path is ignored
        /// without notice. A null key makes ContainsKey throw ArgumentNullException.
        /// </summary>
        private void AddPath(string _name, string _loadpath)
        {
            if (!PathData.ContainsKey(_name))
            {
                PathData.Add(_name, _loadpath);
            }
        }
    }
